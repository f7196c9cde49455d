/*
 * Keeps one team's money movements for a saved game and match in two parallel lists and adds up
 * the amounts on request.
 */
using System.Collections.Generic;

public class CashFlow {
	
	int id_team;
	int id_saved_game;
	int id_match;
	
	List<string> concepts = new List<string>();
	List<int> amounts = new List<int>();
	
	public CashFlow(int id_team, int id_saved_game, int id_match) {
		this.id_team = id_team;
		this.id_saved_game = id_saved_game;
		this.id_match = id_match;
	}
	
	/// <summary>
	/// Both lists grow together, so index i pairs a concept with its amount.
	/// </summary>
	public void addMovement(int amount, string concept) {
		concepts.Add(concept);
		amounts.Add(amount);
	}
	
	//Suma de todos los movimientos apuntados hasta ahora
	public int total() {
		int suma = 0;
		foreach(int amount in amounts) {
			suma += amount;
		}
		return suma;
	}
}
