/*
 * Ring buffer of the last 300 game snapshots. Each holds 111 floats of frame data, 25 animation
 * states, 25 effect states, animator speed, ball effect and the player who has the ball. Net-hit
 * records sit in static arrays indexed the same way. count is static, so setFrame, setColisionNet
 * and every getter of every instance share one write position.
 */
using UnityEngine;

public class Replay {

	private const int framesPerSecond = 30;
	/*10 seconds behind*/
	private const int secondsReply = 10;
	
	private float[][] frames = new float[bufferSize][]; 
	private int[][] animatinStates = new int[bufferSize][];
	private int[][] effectsStates = new int [bufferSize][];
	private float[] animatorSpeed = new float[bufferSize];
	private int[] ballFX = new int[bufferSize];
	private int[] playerHasBall = new int[bufferSize];

	/// <summary>
	/// Every slot starts as a copy of the initial data. The shared static net-hit arrays are also
	/// reset: localV -1 means no hit stored for that slot.
	/// </summary>
	public Replay(float[] initFrame, int[] initAnimState, int[] initEffects) {
		for(int i = 0; i < bufferSize; ++i) {
			frames[i] = new float[111];
			animatinStates[i] = new int[25];
			effectsStates[i] = new int[25];
			animatorSpeed[i]= 1f;
			ballFX[i]= -1;
			playerHasBall[i] = -1; 
			
			System.Array.Copy (initFrame, frames[i], 111);
			System.Array.Copy (initAnimState, animatinStates[i], 25);
			System.Array.Copy (initEffects, effectsStates[i], 25);

			centerPlaneV [i] = new Vector4[2];
			magnitudeV[i] = 10;
			localV[i] = -1;
			
		}
	}
	
	/// <summary>
	/// Static initializers run in declaration order, so bufferSize must stay above the static
	/// arrays that are sized with it.
	/// </summary>
	private static int bufferSize = 300;
	private static Vector4[][] centerPlaneV = new Vector4[bufferSize][];
	private static float[] magnitudeV = new float[bufferSize];
	private static int[] localV = new int[bufferSize];
	
	public static void setColisionNet(bool local, Vector4 center, Vector4 plane, float magnitude) {
		// Writes to the slot that the next setFrame will fill, because count has already moved
		// past the last stored frame.
		int num = count % bufferSize;

		if (local) {
			localV [num] = 1;
		} else {
			localV [num] = 0; 
		}

		centerPlaneV [num] [0] = center;
		centerPlaneV [num] [1] = plane;
		magnitudeV [num] = magnitude;
		cleaned = false;
	}
	
	private static bool cleaned = true;
	
	public static void freeReplay() {
		if(cleaned)
			return;
		
		cleaned = true;
		for(int i = 0; i < bufferSize; ++i) {
			localV[i] = -1;
		}
		
	}
	
	
	public float[] getFrame(int num) {
		// num is an age offset from the oldest slot. With count = 5, num 0 reads slot 5, the next
		// to be overwritten, and num 299 reads slot 4, the newest. num is expected in
		// 0..bufferSize-1.
		num = (count + num) % bufferSize;
		if (localV [num] != -1) {
		// Reading a frame that has a stored net hit replays it through NetSystem.setShoot as a
		// side effect.
		NetSystem.setShoot(localV [num] == 1, centerPlaneV[num][0], centerPlaneV[num][1], magnitudeV[num]);
		}
		return frames [num];
	}

	public int[] getAnimState(int num) {
		num = (count + num) % bufferSize;
		return animatinStates [num];
	}
	public int[] getEffectState(int num) {
		num = (count + num) % bufferSize;
		return effectsStates [num];
	}
	public float getAnimationSpeed(int num) {
		num = (count + num) % bufferSize;
		return animatorSpeed [num];
	}
	public int getBallFX(int num) {
		num = (count + num) % bufferSize;
		return ballFX [num];
	}
	public int getPlayeHasBall(int num) {
		num = (count + num) % bufferSize;
		return playerHasBall [num];
	}
	
	static int count = 0;
	public static int GetBufferSize() {
		return bufferSize;
	}
	public int size () {
		return bufferSize;
	}

	public void setFrame(float[] frame, int[] animState, int[] effects, float _animSpeed, int _ballFX, int _player_has_ball) {
		
		System.Array.Copy (frame, frames[count%bufferSize], 111);
		System.Array.Copy (animState, animatinStates[count%bufferSize], 25);
		System.Array.Copy (effects, effectsStates[count%bufferSize], 25);
		animatorSpeed[count%bufferSize] = _animSpeed;
		ballFX[count%bufferSize] = _ballFX;
		playerHasBall[count%bufferSize] = _player_has_ball;
		count = (count + 1) % bufferSize;
		
	}
	
}
