/*
 * Grows overGrowth by 0.0125 per second once CamScript's startup countdown is negative and resets
 * it when the round number changes. Every frame it publishes overGrowth to the power 0.85 as
 * CamScript.overGrowthRadius and as the material's _GrassRadius.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class OvergrowthScript : MonoBehaviour
{
	public float overGrowth;

	public int roundNum;

	public virtual void Start()
	{
		roundNum = CamScript.roundNum;
	}

	public virtual void Update()
	{
		if (roundNum != CamScript.roundNum)
		{
			roundNum = CamScript.roundNum;
			overGrowth = 0f;
		}
		if (!(CamScript.startupCountdown >= 0.0))
		{
			overGrowth += 0.0125f * Time.deltaTime;
		}
		CamScript.overGrowthRadius = Mathf.Pow(overGrowth, 0.85f);
		renderer.material.SetFloat("_GrassRadius", CamScript.overGrowthRadius);
	}

	public virtual void Main()
	{
	}
}
