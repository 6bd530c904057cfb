/*
 * Returns the integers 0 to count-1 in random order, each once per reset.
 */
using UnityEngine;
using System.Collections;

public class MathHelper {

	public ArrayList nums;

	public void reset(int count){
		nums = new ArrayList();
		for (int i = 0; i < count; i ++) {
			nums.Add(i);
		}
	}
	
	/// <summary>
	/// Draws and removes one remaining value; after count draws, reset must run again.
	/// </summary>
	public int getNextRandom(){
		int index = Random.Range (0, nums.Count);
		int result = (int)nums [index];
		nums.RemoveAt (index);
		return result;
	}
}
