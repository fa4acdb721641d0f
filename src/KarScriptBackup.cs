using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class KarScriptBackup : MonoBehaviour
{
	public Color colour1;

	public Color colour2;

	public Transform wheel;

	public Transform[] wheels;

	public Vector3[] localPositions;

	public float[] frictionLookup;

	public float inverseMoment;

	public float gravityForce;

	public float inverseFrictionScale;

	public float accelerateFactor;

	public float maxWheelSpeed;

	public float minWheelSpeed;

	public float wheelDrag;

	public float maxSpinSpeed;

	public float turnRate;

	public Vector3[] hitPositions;

	public Vector3[] generalVectors;

	public RaycastHit[] rayCastHitInfo;

	public float[] wheelLengths;

	public float wheelLength;

	public float dampingPressureOffset;

	public float dampingPressureStrength;

	public float dampingCurve;

	public float suspensionPressureStrength;

	public float suspensionCurve;

	public float minPressureFactor;

	public float maxPressureFactor;

	public Vector3 sharedNormal;

	public Vector3 sharedContact;

	public Vector3 sharedContactVel;

	public float numGroundContacts;

	public float averageWheelLength;

	public float wheelSpeed;

	public float spinSpeed;

	public float friction;

	/// <summary>
	/// Assumes wheels, localPositions, hitPositions, generalVectors and wheelLengths each hold at
	/// least four entries; only rayCastHitInfo is sized here.
	/// </summary>
	public virtual void Start()
	{
		// Zeroing the centre of mass makes rigidbody.position the pivot that ApplyPointVelocity
		// measures lever arms from.
		rigidbody.centerOfMass = Vector3.zero;
		rayCastHitInfo = new RaycastHit[4];
		int num = 0;
		while (num < 4)
		{
			wheels[num] = (Transform)Instantiate(wheel, transform.position, transform.rotation);
			wheels[num].parent = transform;
			wheels[num].localPosition = localPositions[num];
			num++;
		}
		// Wheels 0 and 1 both get wheel 1's yaw plus 180 degrees, so that pair faces the opposite
		// way to wheels 2 and 3.
		float y = wheels[1].localEulerAngles.y + 180f;
		Vector3 localEulerAngles = wheels[1].localEulerAngles;
		localEulerAngles.y = y;
		wheels[1].localEulerAngles = localEulerAngles;
		Vector3 localEulerAngles2 = wheels[0].localEulerAngles;
		localEulerAngles2.y = y;
		wheels[0].localEulerAngles = localEulerAngles2;
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Order matters: gravity, then suspension rays and springs, then drive and steering input,
	/// then grip at one shared contact point.
	/// </summary>
	public virtual void FixedUpdate()
	{
		// Gravity is taken off vertical velocity by hand every step, scaled neither by mass nor by
		// the time step.
		float num2 = rigidbody.velocity.y - gravityForce;
		Vector3 velocity = rigidbody.velocity;
		velocity.y = num2;
		rigidbody.velocity = velocity;
		Vector3 up = transform.up;
		Vector3 normalized = -up;
		sharedNormal = new Vector3(0f, 0f, 0f);
		numGroundContacts = 0f;
		averageWheelLength = 0f;
		int num3 = 0;
		while (num3 < 4)
		{
			hitPositions[num3] = transform.TransformPoint(localPositions[num3]);
			if (Physics.Raycast(hitPositions[num3], normalized, out rayCastHitInfo[num3], wheelLength))
			{
				Debug.DrawLine(hitPositions[num3], rayCastHitInfo[num3].point, Color.green);
				hitPositions[num3] = rayCastHitInfo[num3].point;
				sharedNormal += rayCastHitInfo[num3].normal;
				averageWheelLength += rayCastHitInfo[num3].distance;
				generalVectors[num3] = rigidbody.GetPointVelocity(hitPositions[num3]);
				// Compression runs 0 to 1: a hit at distance 0 gives 1, a hit at the full
				// wheelLength gives nearly 0. A value of 0 also marks "not grounded" below.
				wheelLengths[num3] = 1f - rayCastHitInfo[num3].distance / wheelLength;
				numGroundContacts++;
			}
			else
			{
				Debug.DrawLine(hitPositions[num3], hitPositions[num3] + normalized * wheelLength, Color.red);
				generalVectors[num3] = new Vector3(0f, 0f, 0f);
				wheelLengths[num3] = 0f;
			}
			num3++;
		}
		for (int i = 0; i < 4; i++)
		{
			if (wheelLengths[i] != 0f)
			{
				// Closing speed along the ray, shifted by the offset and clamped, so the damping
				// base stays inside [minPressureFactor, maxPressureFactor].
				float num4 = Mathf.Clamp(Vector3.Dot(generalVectors[i], normalized) + dampingPressureOffset, minPressureFactor, maxPressureFactor);
				num4 *= dampingPressureStrength;
				// Mathf.Pow of a negative base with a non-integer curve gives NaN, and NaN fails
				// the test below, so that wheel pushes nothing.
				num4 = Mathf.Pow(num4, dampingCurve);
				num4 *= Mathf.Pow(wheelLengths[i], suspensionCurve) * suspensionPressureStrength;
				// The suspension only ever pushes; a zero or negative result is dropped rather
				// than pulling the body down.
				if (num4 > 0f)
				{
					ApplyPointVelocity(rigidbody, hitPositions[i], up * num4);
				}
			}
		}
		for (int j = 0; j < 4; j++)
		{
			// Example: compression 1 puts the wheel at its rest point plus 0.25 up; compression 0
			// puts it 0.75 below the rest point.
			wheels[j].localPosition = localPositions[j] + new Vector3(0f, -(1f - wheelLengths[j]) + 0.25f, 0f);
		}
		// Holding both up and down brakes the same way space does.
		if (Input.GetKey("space") || (Input.GetKey("up") && Input.GetKey("down")))
		{
			wheelSpeed = 0f;
		}
		else if (Input.GetKey("up"))
		{
			wheelSpeed = Mathf.Min(wheelSpeed + accelerateFactor, maxWheelSpeed);
		}
		else if (Input.GetKey("down"))
		{
			wheelSpeed = Mathf.Max(wheelSpeed - accelerateFactor, minWheelSpeed);
		}
		else if (numGroundContacts == 0f)
		{
			if (!(wheelSpeed <= 0f))
			{
				wheelSpeed = Mathf.Max(wheelSpeed - wheelDrag, 0f);
			}
			else
			{
				wheelSpeed = Mathf.Min(wheelSpeed + wheelDrag, 0f);
			}
		}
		// Holding both left and right counts as right.
		if (Input.GetKey("left") && !Input.GetKey("right"))
		{
			spinSpeed = Mathf.Max(spinSpeed - turnRate, 0f - maxSpinSpeed);
		}
		else if (Input.GetKey("right"))
		{
			spinSpeed = Mathf.Min(spinSpeed + turnRate, maxSpinSpeed);
		}
		else
		{
			spinSpeed = 0f;
		}
		if (!(numGroundContacts <= 0f))
		{
			// The summed hit normals are thrown away here, and world up is used as the contact
			// normal.
			sharedNormal = new Vector3(0f, 1f, 0f);
			averageWheelLength /= numGroundContacts;
			// Contact point: the ray distance averaged over grounded wheels, measured down from
			// the body origin.
			sharedContact = rigidbody.position + normalized * averageWheelLength;
			sharedContactVel = rigidbody.GetPointVelocity(sharedContact);
			// Removes the vertical part, so grip acts only in the ground plane.
			sharedContactVel -= sharedNormal * Vector3.Dot(sharedNormal, sharedContactVel);
			if (!Input.GetKey("up") && !Input.GetKey("down") && !Input.GetKey("space"))
			{
				generalVectors[1] = transform.TransformDirection(new Vector3(1f, 0f, 0f));
				generalVectors[0] = sharedContactVel - generalVectors[1] * Vector3.Dot(generalVectors[1], sharedContactVel);
				generalVectors[0] = generalVectors[0] - up * Vector3.Dot(generalVectors[0], up);
				float num5 = Vector3.Dot(transform.TransformDirection(new Vector3(0f, 0f, 1f)), generalVectors[0]);
				// wheelSpeed is set equal to num5 first, so the drag step after it leaves the
				// value unchanged; the wheels freewheel at ground speed.
				wheelSpeed = num5;
				if (wheelSpeed > num5)
				{
					wheelSpeed = Mathf.Max(wheelSpeed - wheelDrag, num5);
				}
				else
				{
					wheelSpeed = Mathf.Min(wheelSpeed + wheelDrag, num5);
				}
			}
			generalVectors[0] = transform.TransformDirection(new Vector3(0f, 0f, 1f));
			generalVectors[0] = generalVectors[0] - sharedNormal * Vector3.Dot(generalVectors[0], sharedNormal);
			// Turn scale is the mean of half the forward ground speed and half the wheel speed; it
			// also flips steering when reversing.
			float result2 = Vector3.Dot(generalVectors[0], sharedContactVel) * 0.5f;
			generalVectors[0].Normalize();
			generalVectors[0] = generalVectors[0] * wheelSpeed;
			result2 += wheelSpeed * 0.5f;
			// What is left is slip: contact velocity minus the velocity the wheels want to roll
			// at.
			sharedContactVel -= generalVectors[0];
			// Grip is scaled by the share of grounded wheels, e.g. 2 of 4 gives half.
			friction = GetFriction(sharedContactVel.magnitude) * (numGroundContacts * 0.25f);
			ApplyPointVelocity(rigidbody, sharedContact, sharedContactVel * (0f - friction));
			// Each step pulls yaw rate toward spinSpeed times the turn scale, by the fraction
			// friction.
			rigidbody.angularVelocity = rigidbody.angularVelocity - new Vector3(0f, (rigidbody.angularVelocity.y - spinSpeed * result2) * friction, 0f);
		}
	}

	public virtual void OnGUI()
	{
		GUI.Label(new Rect(5f, 5f, 100f, 20f), string.Empty + friction);
		GUI.Label(new Rect(5f, 25f, 100f, 20f), string.Empty + spinSpeed);
	}

	/// <summary>
	/// Uses the component's inverseMoment for the rotational share.
	/// </summary>
	public virtual void ApplyPointVelocity(Rigidbody rigidbody, Vector3 position, Vector3 velocity)
	{
		ApplyPointVelocity(rigidbody, position, velocity, inverseMoment);
	}

	/// <summary>
	/// Splits an impulse between linear and angular velocity. Example: velocity (0,0,1) at arm
	/// (1,0,0) with inverseMoment 1 gives an angular part of magnitude 1, so the scale is
	/// 1/(1·1+1)=0.5 on each part.
	/// </summary>
	public virtual void ApplyPointVelocity(Rigidbody rigidbody, Vector3 position, Vector3 velocity, float inverseMoment)
	{
		Vector3 vector = position - rigidbody.position;
		Vector3 vector2 = Vector3.Cross(vector, velocity) * inverseMoment;
		float num = vector2.magnitude * vector.magnitude + velocity.magnitude;
		float num2 = velocity.magnitude;
		if (num != 0f)
		{
			num2 /= num;
		}
		else
		{
			// A zero velocity gives a denominator of 0; the scale is then 1, applied to a zero
			// vector.
			num2 = 1f;
		}
		rigidbody.velocity = rigidbody.velocity + velocity * num2;
		rigidbody.angularVelocity = rigidbody.angularVelocity + vector2 * num2;
	}

	/// <summary>
	/// Linear lookup over six entries. Example: scaled slip 2.3 gives 0.7·table[2] + 0.3·table[3];
	/// 5 or more gives table[5].
	/// </summary>
	public virtual float GetFriction(float diff)
	{
		diff *= inverseFrictionScale;
		// A negative slip would index below zero; magnitudes passed in are never negative.
		int num2 = Mathf.FloorToInt(diff);
		diff -= (float)num2;
		if (num2 >= 5)
		{
			return frictionLookup[5];
		}
		return frictionLookup[num2] * (1f - diff) + frictionLookup[num2 + 1] * diff;
	}

	public virtual void Main()
	{
	}
}
