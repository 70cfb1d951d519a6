/*
 * Builds a table holding 1 to 10000 once and shuffles it with 100000 random swaps. It answers
 * percent checks and random picks by reading one random slot.
 */
using UnityEngine;
using System.Collections.Generic;


public class ProbCalculator
{
	// 각각 0~99, 즉 실제발생확률*100
	List<short> table = new List<short>();
	bool bInit = false;

	public ProbCalculator()
	{
		for(int i = 0; i < 10000; i++) 
			table.Add((short)(i + 1));
        
		for(int i = 0; i < 100000; i++)
		{
			short r1 = (short)Random.Range(0, 10000);	
			short r2 = (short)Random.Range(0, 10000);	
			while(r2 == r1) r2 = (short)Random.Range(0, 10000);
			
			short temp = table[r1];
			table[r1] = table[r2];
			table[r2] = temp;	
		}
		
		bInit = true;
	}
	
	public bool Test(float DesiredProb)
	{
		// The slot value divided by 100 runs from 0.01 to 100, so DesiredProb is a percent: 25
		// passes for values 1 to 2500, about one call in four.
		if(bInit && (table[Random.Range(0,10000)] / 100.0f) <= DesiredProb)
			return true;
		else
			return false;	
	}
	
	public int PickRandom()
	{
		if(bInit)
			return table[Random.Range(0,10000)];
		
		return 0;
	}
}
