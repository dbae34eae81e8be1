/*
 * Logs the sum of the powers of two from 2^0 to 2^power twice, once by a loop and once by the
 * closed form 2^(power+1) - 1. For power 5 both give 63.
 */
using UnityEngine;

public class PowerTest : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
		int power = 5;

		SumPowerValue(power);

		PowerFormula(power);
	}
	
	void SumPowerValue(int power)
	{
		float sum = 0;

		for(int i = 0;i <= power; i++)
		{
			float f = (float)i;
			
			float value = Mathf.Pow(2, f); 
			
			Debug.Log("value: " + value);
			
			sum += value;
			
			Debug.Log("sum: " + sum);
		}
		
		Debug.Log("total sum: " + sum);
	}

	void PowerFormula(int power)
	{
		float _power = power + 1;

		float sum = Mathf.Pow(2, _power) - 1;

		Debug.Log("PowerFormula: " + sum);
	}
}
