/*
 * Turns the current level's navigation mesh into a fixed table of up to 256 linked triangles,
 * applies per-mode match settings, and draws immediate-mode GUI buttons that the mouse or any of
 * eight gamepad cursors can drive. setupLevel reads vertex colours from the mesh to derive hard
 * edges, elevation, heat and edge pressure, and writes them into NavTri.allTris in place. Each
 * button goes through isHovered, isHoveredExc or whichButtonIsHovered. These return hover, press
 * and presser in one Vector3 and clear the input flag they act on. Each accepted press increments
 * buttonPressNum, which the hold coroutines watch to know when to stop repeating.
 */
using System;
using UnityEngine;
using System.Collections;

public partial class CamScript : MonoBehaviour
{
	/// <summary>
	/// Rebuilds the triangle table from levelNavMesh and levelTransform at currentLevelIndex, then
	/// sets the backdrop, camera position, lives and score display for gameMode. The counters i, n,
	/// m, j, k and l are class fields, so this method overwrites their values.
	/// </summary>
	public virtual void setupLevel(int index)
	{
		UnityEngine.Debug.Log("SETTING UP LEVEL!");
		levelSpinVel.y = 0;
		levelSpins = false;
		levelParent = null;
		overGrowthRadius = 0;
		i=0;
		// Triangles beyond slot 256 are ignored; a mesh with 300 triangles fills all 256 slots and
		// the rest are dropped.
		n = Mathf.Min(levelNavMesh[currentLevelIndex].triangles.Length/3, 256);
		while((i < n))
		{
			NavTri.allTris[i].colour = 0;
			UnityEngine.Debug.Log(i.ToString());
			// Each corner is moved to world space and flattened to its x and z, so the table is a
			// top-down 2D map and height comes only from vertex colour.
			tempVec = levelNavMesh[currentLevelIndex].vertices[levelNavMesh[currentLevelIndex].triangles[(i * 3)]];
			tempVec = levelTransform[currentLevelIndex].TransformPoint(tempVec);
			NavTri.allTris[i].vertices[0] = new Vector2(tempVec.x, tempVec.z);
			// A corner whose vertex colour has red above 0.5 marks a hard edge; a mesh without
			// vertex colours gets no hard edges.
			NavTri.allTris[i].hardEdge[0] = (((levelNavMesh[currentLevelIndex].colors.Length) > 0) ? (levelNavMesh[currentLevelIndex].colors[levelNavMesh[currentLevelIndex].triangles[(i * 3)]].r > 0.5f) : false);
			tempVec = levelNavMesh[currentLevelIndex].vertices[levelNavMesh[currentLevelIndex].triangles[((i * 3) + 1)]];
			tempVec = levelTransform[currentLevelIndex].TransformPoint(tempVec);
			NavTri.allTris[i].vertices[1] = new Vector2(tempVec.x, tempVec.z);
			NavTri.allTris[i].hardEdge[1] = (((levelNavMesh[currentLevelIndex].colors.Length) > 0) ? (levelNavMesh[currentLevelIndex].colors[levelNavMesh[currentLevelIndex].triangles[((i * 3) + 1)]].r > 0.5f) : false);
			tempVec = levelNavMesh[currentLevelIndex].vertices[levelNavMesh[currentLevelIndex].triangles[((i * 3) + 2)]];
			tempVec = levelTransform[currentLevelIndex].TransformPoint(tempVec);
			NavTri.allTris[i].vertices[2] = new Vector2(tempVec.x, tempVec.z);
			NavTri.allTris[i].hardEdge[2] = (((levelNavMesh[currentLevelIndex].colors.Length) > 0) ? (levelNavMesh[currentLevelIndex].colors[levelNavMesh[currentLevelIndex].triangles[((i * 3) + 2)]].r > 0.5f) : false);
			// Elevation and heat are reset here so the edge loop can raise them to the maximum
			// over the three corners.
			NavTri.allTris[i].elevation = 0;
			NavTri.allTris[i].heat = 1f;
			m=0;
			while((m < 3))
			{
				NavTri.allTris[i].neighbours[m] = -1;
				// Edge m runs from corner m to the next corner, wrapping 2 back to 0; for a
				// triangle with indices 4, 7, 9, edge 2 pairs 9 with 4.
				j = levelNavMesh[currentLevelIndex].triangles[((i * 3) + m)];
				k = levelNavMesh[currentLevelIndex].triangles[((i * 3) + ((m != 2) ? (m+1) : 0))];
				if(levelNavMesh[currentLevelIndex].colors.Length == 0)
				{
					NavTri.allTris[i].elevation = 0;
					NavTri.allTris[i].heat = 1f;
				}
				else
				{
					NavTri.allTris[i].elevation = Mathf.Max(levelNavMesh[currentLevelIndex].colors[j].b, NavTri.allTris[i].elevation);
					// Heat is green times two plus one, so it stays between 1 and 3; a corner with
					// green 0.5 gives heat 2. Elevation is the largest blue value among the
					// corners.
					NavTri.allTris[i].heat = Mathf.Max(((levelNavMesh[currentLevelIndex].colors[j].g * 2) + 1), NavTri.allTris[i].heat);
				}
				l=0;
				// Brute-force search over every other triangle, so setup cost grows with the
				// square of the triangle count. Adjacency is matched by shared vertex index, so
				// triangles whose corners are separate vertices at the same position are not
				// linked.
				while((l < n))
				{
					if(l != i)
					{
						if(j == levelNavMesh[currentLevelIndex].triangles[(l * 3)] || j == levelNavMesh[currentLevelIndex].triangles[((l * 3) + 1)] || j == levelNavMesh[currentLevelIndex].triangles[((l * 3) + 2)])
						{
							if(k == levelNavMesh[currentLevelIndex].triangles[(l * 3)] || k == levelNavMesh[currentLevelIndex].triangles[((l * 3) + 1)] || k == levelNavMesh[currentLevelIndex].triangles[((l * 3) + 2)])
							{
								// The first triangle that holds both ends of the edge becomes the
								// neighbour. The edge's pressure is the smaller red value of its
								// two end vertices, or 0 when the mesh has no colours.
								NavTri.allTris[i].neighbours[m] = l;
								NavTri.allTris[i].pressures[m] = ((levelNavMesh[currentLevelIndex].colors.Length) > 0) ? Mathf.Min(levelNavMesh[currentLevelIndex].colors[j].r, levelNavMesh[currentLevelIndex].colors[k].r) : 0;
								break;
							}
						}
					}
					l ++;
				}
				m ++;
			}
			// Runs only after all three corners, neighbours and pressures of this triangle are
			// set.
			NavTri.allTris[i].updateConstants();
			i ++;
		}
		// Unused slots get colour 3, which the following loop uses as its stopping point.
		while((i < 256))
		{
			NavTri.allTris[i].colour = 3;
			i ++;
		}
		i = 0;
		// Cuts links that climb across a high-pressure edge. When pressure exceeds 0.5 and the
		// neighbour is higher, this triangle drops the link, but the higher triangle keeps its
		// link back, so such an edge can only be crossed from the higher side. The loop stops at
		// the first colour 3 slot, right after the built triangles.
		while(i < 256 && NavTri.allTris[i].colour != 3)
		{
			for(j=0; j<3; j++)
			{
				if(NavTri.allTris[i].pressures[j] > 0.5f && NavTri.allTris[i].neighbours[j] >= 0 && NavTri.allTris[i].elevation < NavTri.allTris[NavTri.allTris[i].neighbours[j]].elevation)
				{
					NavTri.allTris[i].neighbours[j] = -1;
				}
			}
			
			i ++;
		}
		switch(gameMode)
		{
			// Showdown gives every kart a single life and hides scores. The Sandstorm level swaps
			// in a sandy backdrop animated ten times faster than the standard one, and Turntable
			// turns on level spinning.
			case (int)GameMode.Showdown:
			{
				UnityEngine.Debug.Log("Showdown");
				if(currentLevelIndex == (int)LevelChoice.Sandstorm)
				{
					bDropInstance.renderer.material = sandyDropMat;
					bDropInstance.animated = true;
					bDropInstance.animSpeed = 0.1f;
				}
				else
				{
					bDropInstance.renderer.material = standardDropMat;
					bDropInstance.animated = true;
					bDropInstance.animSpeed = 0.01f;
					bDropInstance.renderer.material.SetTexture("_CloudTex", levelClouds[currentLevelIndex]);
				}
				if(currentLevelIndex == (int)LevelChoice.Turntable)
				{
					levelSpins = true;
				}
				// Unlike the other modes, Showdown also resets the level's scale and leaves
				// titleCard untouched.
				transform.position = new Vector3(0, 600, 500);
				thisLevel.transform.localScale = Vector3.one;
				for(i=0; i<kars.Length; i++)
				{
					kars[i].lives = 1;
				}
				showScores = false;
				break;
			}
			case (int)GameMode.Classic:
			{
				UnityEngine.Debug.Log("FreeForAll");
				titleCard = null;
				bDropInstance.renderer.material = standardDropMat;
				bDropInstance.animated = true;
				bDropInstance.animSpeed = 0.01f;
				bDropInstance.renderer.material.SetTexture("_CloudTex", levelClouds[currentLevelIndex]);
				transform.position = new Vector3(0, 600, 500);
				// With a lives victory, only karts whose showScore is set get lifeLimit lives; the
				// others keep the lives they already had. Any other victory type gives every kart
				// int.MaxValue lives, in effect unlimited.
				if(victory == (int)VictoryType.Lives)
				{
					for(i=0; i<kars.Length; i++)
					{
						if(!kars[i].showScore)
						{
							continue;
						}
						else
						{
							kars[i].lives = lifeLimit;
						}
					}
				}
				else
				{
					for(i=0; i<kars.Length; i++)
					{
						kars[i].lives = int.MaxValue;
					}
				}
				showScores = true;				
				break;
			}
			// CTF, KOTH and Gamble share the same settings: the standard backdrop with the level's
			// cloud texture, unlimited lives and visible scores.
			case (int)GameMode.CTF:
			{
				UnityEngine.Debug.Log("KarBall");
				titleCard = null;
				bDropInstance.renderer.material = standardDropMat;
				bDropInstance.animated = true;
				bDropInstance.animSpeed = 0.01f;
				bDropInstance.renderer.material.SetTexture("_CloudTex", levelClouds[currentLevelIndex]);
				transform.position = new Vector3(0, 600, 500);
				for(i=0; i<kars.Length; i++)
				{
					kars[i].lives = int.MaxValue;
				}
				showScores = true;	
				break;
			}
			case (int)GameMode.KOTH:
			{
				UnityEngine.Debug.Log("KingOfTheHill");
				titleCard = null;
				bDropInstance.renderer.material = standardDropMat;
				bDropInstance.animated = true;
				bDropInstance.animSpeed = 0.01f;
				bDropInstance.renderer.material.SetTexture("_CloudTex", levelClouds[currentLevelIndex]);
				transform.position = new Vector3(0, 600, 500);
				for(i=0; i<kars.Length; i++)
				{
					kars[i].lives = int.MaxValue;
				}
				showScores = true;	
				break;
			}
			case (int)GameMode.Gamble:
			{
				UnityEngine.Debug.Log("Gamble");
				titleCard = null;
				bDropInstance.renderer.material = standardDropMat;
				bDropInstance.animated = true;
				bDropInstance.animSpeed = 0.01f;
				bDropInstance.renderer.material.SetTexture("_CloudTex", levelClouds[currentLevelIndex]);
				transform.position = new Vector3(0, 600, 500);
				for(i=0; i<kars.Length; i++)
				{
					kars[i].lives = int.MaxValue;
				}
				showScores = true;	
				break;
			}
		}
		
	}
	
	/// <summary>
	/// Returns x = 1 when any cursor or the mouse is over the rect and y = 1 when one of them
	/// pressed on it. z names the presser: gamepad b gives b + 0.5, which Mathf.FloorToInt turns
	/// back into b, and the mouse gives -1. With no press z stays 0. If several press at once, the
	/// mouse wins, then the highest-numbered gamepad.
	/// </summary>
	public virtual Vector3 isHovered(Rect rect)
	{
		Vector3 returnValue = Vector3.zero;
		int b = 0;
		for(b=0; b<8; b++)
		{
			// Cursor positions are in screen space and are converted to GUI space for the test. A
			// hover also sets that cursor's cursorHovering value to 0.5.
			if(rect.Contains(GUIUtility.ScreenToGUIPoint(cursorPosition[b])))
			{
				cursorHovering[b] = 0.5f;
				returnValue.x = 1;
				if(anyGamepad[b])
				{
					// The press flag is cleared here, so a button tested afterwards does not
					// report the same press again.
					anyGamepad[b] = false;
					returnValue.y = 1;
					returnValue.z = b + 0.5f;
				}
			}
		}
		// Input.mousePosition has its origin at the bottom-left, so y is flipped to match GUI
		// coordinates, whose origin is the top-left.
		if(rect.Contains(GUIUtility.ScreenToGUIPoint(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))))
		{
			returnValue.x = 1;
			if(mouseLeftUsed)
			{
				mouseLeftUsed = false;
				returnValue.y = 1;
				returnValue.z = -1;
			}
		}
		return returnValue;
	}
	
	/// <summary>
	/// Works like isHovered but checks only the owner's cursor and ignores the mouse. z is always
	/// 0, and the hover value written is 0.3.
	/// </summary>
	public virtual Vector3 isHoveredExc(Rect rect, int owner)
	{
		Vector3 returnValue = Vector3.zero;
		if(rect.Contains(GUIUtility.ScreenToGUIPoint(cursorPosition[owner])))
		{
			cursorHovering[owner] = 0.3f;
			returnValue.x ++;
			if(anyGamepad[owner])
			{
				anyGamepad[owner] = false;
				returnValue.y = 1;
			}
		}
		return returnValue;
	}
	
	/// <summary>
	/// Works like isHoveredExc, but a press counts only if one of the owner's 20 tracked buttons is
	/// down, and that button's index goes into gamepadResponsible. The loop does not stop at the
	/// first match, so if several buttons are down the highest index is kept.
	/// </summary>
	public virtual Vector3 whichButtonIsHovered(Rect rect, int owner)
	{
		Vector3 returnValue = Vector3.zero;
		if(rect.Contains(GUIUtility.ScreenToGUIPoint(cursorPosition[owner])))
		{
			cursorHovering[owner] = 0.3f;
			returnValue.x ++;
			int b = 0;
			if(anyGamepad[owner])
			{
				for(b=0; b<20; b++)
				{
					if(everyGamepadButton[owner, b])
					{
						gamepadResponsible = b;
						anyGamepad[owner] = false;
						returnValue.y = 1;
					}
				}
			}
		}
		return returnValue;
	}
	
	/// <summary>
	/// The pattern shared by the buttons below: a hovered button takes the tooltip only if no
	/// earlier button has set one. A press draws the pressed texture, increments buttonPressNum and
	/// returns true without drawing the label; otherwise the hover or idle look is drawn. ExButton
	/// draws no texture when idle, only the label.
	/// </summary>
	public virtual bool ExButton(Rect rect, GUIContent content)
	{
		Vector3 isHover = isHovered(rect);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, exOn);
				buttonPressNum ++;
				return true;
			}
			GUI.DrawTexture(rect, exHover);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		return false;
	}
	
	public virtual bool BotButton(Rect rect, GUIContent content)
	{
		Vector3 isHover = isHovered(rect);
		// gamepadResponsible becomes the pressing gamepad's index, or -1 for the mouse; with no
		// press it is set to 0. This button shows the same On texture for hover and for press.
		gamepadResponsible = Mathf.FloorToInt(isHover.z);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, iconBotOn);
				buttonPressNum ++;
				return true;
			}
			GUI.DrawTexture(rect, iconBotOn);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
			GUI.DrawTexture(rect, iconBot);			
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		return false;
	}
	
	/// <summary>
	/// Same flow as BotButton, using the gamepad icons.
	/// </summary>
	public virtual bool GamepadButton(Rect rect, GUIContent content)
	{
		Vector3 isHover = isHovered(rect);
		gamepadResponsible = Mathf.FloorToInt(isHover.z);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, iconGamepadOn);
				buttonPressNum ++;
				return true;
			}
			GUI.DrawTexture(rect, iconGamepadOn);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
			GUI.DrawTexture(rect, iconGamepad);			
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		return false;
	}
	
	/// <summary>
	/// Same flow as BotButton, using the key icons.
	/// </summary>
	public virtual bool KeyButton(Rect rect, GUIContent content)
	{
		Vector3 isHover = isHovered(rect);
		gamepadResponsible = Mathf.FloorToInt(isHover.z);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, iconKeyOn);
				buttonPressNum ++;
				return true;
			}
			GUI.DrawTexture(rect, iconKeyOn);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
			GUI.DrawTexture(rect, iconKey);			
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		return false;
	}
	
	/// <summary>
	/// Same flow, with separate off, hover and on textures.
	/// </summary>
	public virtual bool AddButton(Rect rect, GUIContent content)
	{
		Vector3 isHover = isHovered(rect);
		gamepadResponsible = Mathf.FloorToInt(isHover.z);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, addOn);
				buttonPressNum ++;
				return true;
			}
			GUI.DrawTexture(rect, addHover);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		else
		{
			GUI.DrawTexture(rect, addOff);			
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		return false;
	}
	
	/// <summary>
	/// Only the owner's cursor can hover or press this button; the mouse and other gamepads are
	/// ignored.
	/// </summary>
	public virtual bool ExclusiveButton(Rect rect, GUIContent content, int owner)
	{
		Vector3 isHover = isHoveredExc(rect, owner);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, buttonOn);
				buttonPressNum ++;
				return true;
			}
			GUI.DrawTexture(rect, buttonOver);
			GUI.Label(rect, content, mainSkin.customStyles[11]);
		}
		else
		{
			GUI.DrawTexture(rect, buttonOff);
			GUI.Label(rect, content, mainSkin.customStyles[11]);
		}
		return false;
	}
	
	/// <summary>
	/// Through whichButtonIsHovered, a press also records in gamepadResponsible which of the
	/// owner's buttons caused it.
	/// </summary>
	public virtual bool ConfigureButton(Rect rect, GUIContent content, int owner)
	{
		Vector3 isHover = whichButtonIsHovered(rect, owner);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, buttonOn);
				buttonPressNum ++;
				return true;
			}
			GUI.DrawTexture(rect, buttonOver);
			GUI.Label(rect, content, mainSkin.customStyles[11]);
		}
		else
		{
			GUI.DrawTexture(rect, buttonOff);
			GUI.Label(rect, content, mainSkin.customStyles[11]);
		}
		return false;
	}
	
	/// <summary>
	/// Repeats the increment while the press that started it is held. The first step is immediate;
	/// later steps follow waits that halve from 0.5 s to a floor of 0.05 s, so steps land at 0,
	/// 0.5, 0.75, 0.875, 0.9375 and 0.9875 s, then every 0.05 s. It ends when the input is released
	/// or any other press changes buttonPressNum.
	/// </summary>
	public virtual IEnumerator holdPlus(int id)
	{
		int thisPressed = buttonPressNum;
		float waitLength = 0.5f;
		int whichButton = 0;
		// For a gamepad, the first of its 20 tracked buttons that is down becomes the watched
		// button; if none is down, the coroutine ends. A negative id (the mouse) skips the search
		// and watches the left mouse button.
		if(id >= 0)
		{
			for(whichButton = 0; whichButton < 20; whichButton++)
			{
				if(everyGamepadButton[id, whichButton])
				{
					break;
				}
			}
		}
		UnityEngine.Debug.Log("Pressing " + whichButton);
		if(whichButton >= 20)
		{
			yield break;
		}
		else
		{
			// The Input Manager name is built from the button index and a one-based pad number, so
			// button 3 on pad id 1 reads "3button2".
			while((thisPressed == buttonPressNum) && ((id<0 && Input.GetMouseButton(0)) || (id >= 0 && Input.GetButton(whichButton + "button" + (id+1)))))
			{
				// Only gambleBetter values 0 to 12 are adjusted; gambleValues is incremented and
				// the new value is copied into gambleTimes.
				if(gambleBetter  >= 0 && gambleBetter <= 12)
				{
					gambleTimes[gambleBetter] = ++gambleValues[gambleBetter];
					UnityEngine.Debug.Log(thisPressed + " " + buttonPressNum);
				}
				yield return new WaitForSeconds(waitLength);
				waitLength = Mathf.Max(waitLength * 0.5f, 0.05f);
			}
		}
	}
	
	public virtual IEnumerator holdMinus(int id)
	{
		int thisPressed = buttonPressNum;
		float waitLength = 0.5f;
		int whichButton = 0;
		if(id >= 0)
		{
			for(whichButton = 0; whichButton < 20; whichButton++)
			{
				if(everyGamepadButton[id, whichButton])
				{
					break;
				}
			}
		}
		UnityEngine.Debug.Log("Pressing " + whichButton);
		if(whichButton >= 20)
		{
			yield break;
		}
		else
		{
			while((thisPressed == buttonPressNum) && ((id<0 && Input.GetMouseButton(0)) || (id >= 0 && Input.GetButton(whichButton + "button" + (id+1)))))
			{
				if(gambleBetter  >= 0 && gambleBetter <= 12)
				{
					// Lowering stops for good once the shown value is at or below targetValue + 1.
					// With targetValue 5, a value of 7 drops to 6, and the next step ends the
					// coroutine.
					if(gambleTimes[gambleBetter] <= targetValue + 1)
					{
						yield break;
					}
					else
					{
						gambleTimes[gambleBetter] = --gambleValues[gambleBetter];
					}
					UnityEngine.Debug.Log(thisPressed + " " + buttonPressNum);
				}
				yield return new WaitForSeconds(waitLength);
				waitLength = Mathf.Max(waitLength * 0.5f, 0.05f);
			}
		}
	}
	
	/// <summary>
	/// A press starts holdPlus with the presser's id, which is -1 for the mouse. buttonPressNum is
	/// raised before StartCoroutine because the coroutine runs up to its first wait inside that
	/// call and captures the value. Incrementing afterwards would stop the repeat after its first
	/// step.
	/// </summary>
	public virtual bool GamblePlus(Rect rect, GUIContent content)
	{
		Vector3 isHover = isHovered(rect);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, buttonOn);
				buttonPressNum ++;
				UnityEngine.Debug.Log("Pressed by " + Mathf.FloorToInt(isHover.z).ToString());
				StartCoroutine(holdPlus(Mathf.FloorToInt(isHover.z)));
				return true;
			}
			GUI.DrawTexture(rect, buttonOver);
			GUI.Label(rect, content, mainSkin.customStyles[18]);
		}
		else
		{
			GUI.DrawTexture(rect, buttonOff);
			GUI.Label(rect, content, mainSkin.customStyles[18]);
		}
		return false;
	}
	
	/// <summary>
	/// Mirror of GamblePlus: it starts holdMinus and uses its own label style.
	/// </summary>
	public virtual bool GambleMinus(Rect rect, GUIContent content)
	{
		Vector3 isHover = isHovered(rect);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, buttonOn);
				buttonPressNum ++;
				UnityEngine.Debug.Log("Pressed by " + Mathf.FloorToInt(isHover.z).ToString());
				StartCoroutine(holdMinus(Mathf.FloorToInt(isHover.z)));
				return true;
			}
			GUI.DrawTexture(rect, buttonOver);
			GUI.Label(rect, content, mainSkin.customStyles[17]);
		}
		else
		{
			GUI.DrawTexture(rect, buttonOff);
			GUI.Label(rect, content, mainSkin.customStyles[17]);
		}
		return false;
	}
	
	/// <summary>
	/// Standard text button that draws its label with a style the caller supplies.
	/// </summary>
	public virtual bool GUIButton(Rect rect, GUIContent content, GUIStyle style)
	{
		Vector3 isHover = isHovered(rect);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, buttonOn);
				buttonPressNum ++;
				return true;
			}
			GUI.DrawTexture(rect, buttonOver);
			GUI.Label(rect, content, style);
		}
		else
		{
			GUI.DrawTexture(rect, buttonOff);
			GUI.Label(rect, content, style);
		}
		return false;
	}
	
	/// <summary>
	/// The same image is drawn in every state, so only the tooltip and the return value change on
	/// hover or press.
	/// </summary>
	public virtual bool GUIButton(Rect rect, Texture image, string tooltip)
	{
		Vector3 isHover = isHovered(rect);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, image);
				buttonPressNum ++;
				return true;
			}
			GUI.DrawTexture(rect, image);
		}
		else
		{
			GUI.DrawTexture(rect, image);
		}
		return false;
	}
	
	/// <summary>
	/// Shortcut for the highlight-aware overload with highlighting off.
	/// </summary>
	public virtual bool GUIButton(Rect rect, GUIContent content)
	{
		return GUIButton(rect, content, false);
	}
	
	/// <summary>
	/// A pressed or highlighted level button is tinted with the inverse of the flag material's
	/// _Colour1: each of r, g and b becomes one minus the flag's value, so a flag colour of (0.2,
	/// 0.8, 0.5) gives a tint of (0.8, 0.2, 0.5). Alpha keeps GUI.color's current value. The
	/// content is used only for its tooltip.
	/// </summary>
	public virtual bool LevelButton(Rect rect, GUIContent content, bool hiLit)
	{
		Vector3 isHover = isHovered(rect);
		Color colour = flagInstance.renderer.material.GetColor("_Colour1");
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				Color theColour=GUI.color;
				theColour.r=1.0f-colour.r;
				GUI.color=theColour;
				Color theColour2=GUI.color;
				theColour2.g=1.0f-colour.g;
				GUI.color=theColour2;
				Color theColour3=GUI.color;
				theColour3.b=1.0f-colour.b;
				GUI.color=theColour3;
				GUI.DrawTexture(rect, underIconLight);
				// GUI.color is reset to white so that later GUI drawing is not tinted.
				GUI.color = Color.white;
				buttonPressNum ++;
				return true;
			}
			if(hiLit)
			{
				Color theColour4=GUI.color;
				theColour4.r=1.0f-colour.r;
				GUI.color=theColour4;
				Color theColour5=GUI.color;
				theColour5.g=1.0f-colour.g;
				GUI.color=theColour5;
				Color theColour6=GUI.color;
				theColour6.b=1.0f-colour.b;
				GUI.color=theColour6;
				GUI.DrawTexture(rect, underIconLight);
				GUI.color = Color.white;
			}
			else
			{
				GUI.DrawTexture(rect, underIconMedium);
			}
		}
		else
		{
			if(hiLit)
			{
				Color theColour7=GUI.color;
				theColour7.r=1.0f-colour.r;
				GUI.color=theColour7;
				Color theColour8=GUI.color;
				theColour8.g=1.0f-colour.g;
				GUI.color=theColour8;
				Color theColour9=GUI.color;
				theColour9.b=1.0f-colour.b;
				GUI.color=theColour9;
				GUI.DrawTexture(rect, underIconLight);
				GUI.color = Color.white;
			}
			else
			{
				GUI.DrawTexture(rect, underIconDark);
			}
		}
		return false;
	}
	
	/// <summary>
	/// A highlighted button looks pressed when idle and uses buttonOnHover when hovered, with label
	/// style 16 instead of 15. Unlike the other buttons, it also draws its label on the frame it is
	/// pressed.
	/// </summary>
	public virtual bool GUIButton(Rect rect, GUIContent content, bool hiLit)
	{
		Vector3 isHover = isHovered(rect);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, buttonOn);
				GUI.Label(rect, content, mainSkin.customStyles[16]);
				buttonPressNum ++;
				return true;
			}
			if(hiLit)
			{
				GUI.DrawTexture(rect, buttonOnHover);
				GUI.Label(rect, content, mainSkin.customStyles[16]);
			}
			else
			{
				GUI.DrawTexture(rect, buttonOver);
				GUI.Label(rect, content, mainSkin.customStyles[15]);
			}
		}
		else
		{
			if(hiLit)
			{
				GUI.DrawTexture(rect, buttonOn);
				GUI.Label(rect, content, mainSkin.customStyles[16]);
			}
			else
			{
				GUI.DrawTexture(rect, buttonOff);
				GUI.Label(rect, content, mainSkin.customStyles[15]);
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same flow, with the big textures and label style 14.
	/// </summary>
	public virtual bool BigButton(Rect rect, GUIContent content)
	{
		Vector3 isHover = isHovered(rect);
		if(isHover.x > 0)
		{
			if(GUI.tooltip.Length == 0)
			{
				GUI.tooltip = content.tooltip;
			}
			if(isHover.y > 0)
			{
				GUI.DrawTexture(rect, bigOn);
				buttonPressNum ++;
				return true;
			}
			GUI.DrawTexture(rect, bigHover);
			GUI.Label(rect, content, mainSkin.customStyles[14]);
		}
		else
		{
			GUI.DrawTexture(rect, bigOff);
			GUI.Label(rect, content, mainSkin.customStyles[14]);
		}
		return false;
	}
}
