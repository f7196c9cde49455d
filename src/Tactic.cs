/*
 * Holds a named formation with ten x and y values read from a tactic asset, plus two static lookup
 * tables keyed by formation name. loadTactics builds one Tactic per asset under
 * Resources/newTactics on first use and caches the array in GlobalData.tactics, so later calls
 * return that same array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tactic {
	
	public int[] positionsx;
	public int[] positionsy;
	public string name;
	
	public static Hashtable tactic_positions;
	public static Dictionary<string,int[,]> tactic_coordinates;
	
	public Tactic(string n) {
		name = n;
		positionsx = new int[10];
		positionsy = new int[10];
	}
	
	/// <summary>
	/// Bytes from offset 9 up to eleven before the end form 35-cell blocks of 5 columns by 7 rows;
	/// only cell x 3, y 4 of each of the first 10 blocks is kept, its high and low 4 bits giving
	/// positionsx and positionsy. E.g. relative index 52 is block 1, x 3, y 4.
	/// </summary>
	public Tactic(TextAsset ta) {
		name = ta.name;
		//Esto lo hacemos para construir las posiciones
		positionsx = new int[10];
		positionsy = new int[10];
		
		byte[] b = ta.bytes;
		int offset = 9;
		for(int i=offset;i<b.Length-11;i++) {
			int mis= (b[i] & 0xF0) >> 4; 
			int mp = (b[i] & 0x0F);
			int temp = i-offset;
			int tactica = (int)Mathf.Floor(temp/(5*7));
			int x = (temp%5)+1;
			int y = (int)Mathf.Floor((temp%35)/5)+1;
			
			//Hacemos caso de esta posicion
			//Ponemos la posicion del equipo 
			if (y==4 && x==3 && tactica<10) {
				positionsx[tactica]=mis;
				positionsy[tactica]=mp;
			}
		}
		
	}
	/// <summary>
	/// Both tables use the same seven names, and each entry has ten items, the same count as
	/// positionsx and positionsy.
	/// </summary>
	static Tactic() {
		Hashtable tp = new Hashtable();
		
		tp.Add("433","D,D,D,D,M,F,M,F,D,F");
		tp.Add("343","D,D,D,D,M,M,F,M,F,F");
		tp.Add("361","D,D,D,M,M,M,M,M,M,F");
		tp.Add("352","D,D,D,D,M,F,M,M,F,F");
		
		tp.Add("442","D,D,D,D,M,M,M,F,M,F");
		tp.Add("451","D,D,D,D,M,M,M,F,M,M");
		tp.Add("catenaccio","D,D,D,D,M,M,D,M,M,F");
		
		tactic_positions = tp;	

		Dictionary<string,int[,]> tpos = new Dictionary<string, int[,]>();


		tpos.Add("433",new int[,]{{12,12},{9,13},{5,13},{2,12},{4,7},{2,4},{10,7},{7,3},{7,11},{12,4}});
		tpos.Add("343",new int[,]{{12,10},{9,12},{5,12},{2,10},{7,9},{6,7},{3,4},{9,6},{11,4},{7,3}});
		tpos.Add("361",new int[,]{{10,12},{7,12},{4,12},{8,7},{12,7},{2,7},{7,9},{7,5},{6,7},{7,3}});
		tpos.Add("352",new int[,]{{10,12},{7,12},{4,12},{7,10},{12,7},{5,3},{7,7},{2,7},{7,5},{9,3}});

		tpos.Add("442",new int[,]{{12,11},{8,12},{4,12},{2,11},{11,7},{3,7},{7,9},{4,2},{7,5},{10,2}});
		tpos.Add("451",new int[,]{{11,11},{8,11},{6,11},{3,11},{4,6},{1,7},{10,6},{7,3},{7,9},{13,7}});

		tpos.Add("catenaccio",new int[,]{{11,11},{10,10},{4,10},{3,11},{12,8},{6,9},{7,11},{2,8},{8,9},{7,3}});
		
		
		tactic_coordinates = tpos;
	}
	
	public static Tactic[] loadTactics() {
		
		if (GlobalData.tactics!=null) {
			return GlobalData.tactics;
		}
		
		Tactic[] tactics;
		//En Resources/newTactics esta todas las tacticas
		Object[] ts = Resources.LoadAll("newTactics");
		tactics = new Tactic[ts.Length];
		int pos = 0;
		foreach(Object o in ts) {
			// Every asset in the folder must be a TextAsset or this cast throws.
			TextAsset ta = (TextAsset)o;
			tactics[pos]=new Tactic(ta);
			pos++;
		}
		GlobalData.tactics = tactics;
		return tactics;
	}
	
}
