/*
 * Sets this object's material render queue to 1991 once at start, fixing its draw order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class LineInitialiserScript : MonoBehaviour
{
	public virtual void Start()
	{
		renderer.material.renderQueue = 1991;
	}

	public virtual void Main()
	{
	}
}
