/*
 * Moves a four-wheeled rigidbody using raycast suspension. Start spawns four wheel models from one
 * template. Each FixedUpdate casts a ray down from every wheel position and pushes the body up at
 * compressed wheels, then applies throttle, steering and friction through a single averaged ground
 * contact. ApplyPointVelocity splits a velocity change at a point into linear and angular parts,
 * and GetFriction maps the contact's slip speed to a friction factor from a lookup table. The
 * raycast loop fills hitPositions, generalVectors and wheelLengths each step for the loops after
 * it, and generalVectors[0] and [1] are reused later as temporaries.
 */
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

	/// <summary>
	/// Friction curve that GetFriction samples at whole-number steps of scaled slip speed; it needs
	/// at least six entries, since indices up to 5 are read.
	/// </summary>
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

	/// <summary>
	/// Per-wheel compression from 0 to 1, where 0 also marks a wheel whose ray hit nothing, so the
	/// later loops use it as the contact flag.
	/// </summary>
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

	public virtual void Start()
	{
		rigidbody.centerOfMass = Vector3.zero;
		rayCastHitInfo = new RaycastHit[4];
		int wheelIndex = 0;
		// Needs wheels and localPositions to hold at least four entries; each clone is parented to
		// the car and placed at its local position.
		while (wheelIndex < 4)
		{
			wheels[wheelIndex] = (Transform)Instantiate(wheel, transform.position, transform.rotation);
			wheels[wheelIndex].parent = transform;
			wheels[wheelIndex].localPosition = localPositions[wheelIndex];
			wheelIndex++;
		}
		// Wheels 0 and 1 both get wheel 1's yaw plus 180 degrees; all four clones start with the
		// car's rotation, so this turns that pair round to face the opposite way.
		float y = wheels[1].localEulerAngles.y + 180f;
		Vector3 wheel1Angles = wheels[1].localEulerAngles;
		wheel1Angles.y = y;
		wheels[1].localEulerAngles = wheel1Angles;
		Vector3 wheel0Angles = wheels[0].localEulerAngles;
		wheel0Angles.y = y;
		wheels[0].localEulerAngles = wheel0Angles;
	}

	public virtual void Update()
	{
	}

	public virtual void FixedUpdate()
	{
		// Subtracts gravityForce from the vertical velocity on every physics step, acting as an
		// extra fixed per-step pull downward.
		float verticalSpeed = rigidbody.velocity.y - gravityForce;
		Vector3 velocity = rigidbody.velocity;
		velocity.y = verticalSpeed;
		rigidbody.velocity = velocity;
		Vector3 up = transform.up;
		Vector3 normalized = -up;
		sharedNormal = new Vector3(0f, 0f, 0f);
		numGroundContacts = 0f;
		averageWheelLength = 0f;
		int wheelIndex = 0;
		while (wheelIndex < 4)
		{
			hitPositions[wheelIndex] = transform.TransformPoint(localPositions[wheelIndex]);
			// The ray runs along the car's own down axis rather than world down, so the suspension
			// follows the body when it tilts.
			if (Physics.Raycast(hitPositions[wheelIndex], normalized, out rayCastHitInfo[wheelIndex], wheelLength))
			{
				Debug.DrawLine(hitPositions[wheelIndex], rayCastHitInfo[wheelIndex].point, Color.green);
				hitPositions[wheelIndex] = rayCastHitInfo[wheelIndex].point;
				sharedNormal += rayCastHitInfo[wheelIndex].normal;
				averageWheelLength += rayCastHitInfo[wheelIndex].distance;
				generalVectors[wheelIndex] = rigidbody.GetPointVelocity(hitPositions[wheelIndex]);
				// Compression fraction: a hit at 0.25 of wheelLength gives 0.75, and a hit at the
				// very tip gives 0.
				wheelLengths[wheelIndex] = 1f - rayCastHitInfo[wheelIndex].distance / wheelLength;
				numGroundContacts++;
			}
			else
			{
				Debug.DrawLine(hitPositions[wheelIndex], hitPositions[wheelIndex] + normalized * wheelLength, Color.red);
				generalVectors[wheelIndex] = new Vector3(0f, 0f, 0f);
				wheelLengths[wheelIndex] = 0f;
			}
			wheelIndex++;
		}
		for (int i = 0; i < 4; i++)
		{
			if (wheelLengths[i] != 0f)
			{
				// Damping term: closing speed of the contact point along the down axis plus an
				// offset, clamped, scaled and curved, then weighted by compression to the power
				// suspensionCurve; a result of zero or below pushes nothing, so the springs only
				// ever push the body up.
				float pressure = Mathf.Clamp(Vector3.Dot(generalVectors[i], normalized) + dampingPressureOffset, minPressureFactor, maxPressureFactor);
				pressure *= dampingPressureStrength;
				pressure = Mathf.Pow(pressure, dampingCurve);
				pressure *= Mathf.Pow(wheelLengths[i], suspensionCurve) * suspensionPressureStrength;
				if (pressure > 0f)
				{
					ApplyPointVelocity(rigidbody, hitPositions[i], up * pressure);
				}
			}
		}
		for (int j = 0; j < 4; j++)
		{
			// Drops each wheel model by how uncompressed its suspension is: compression 0.75 gives
			// a y offset of -0.25 + 0.25 = 0, and no contact gives -0.75.
			wheels[j].localPosition = localPositions[j] + new Vector3(0f, -(1f - wheelLengths[j]) + 0.25f, 0f);
		}
		// Space, or up and down together, stops the wheels at once; with no throttle key and no
		// ground contact, speed decays toward zero by wheelDrag per step from either sign.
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
		// Holding left and right together falls through to the right branch, and releasing both
		// sets spinSpeed straight to zero instead of decaying it.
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
			// The summed ray normals are discarded here, and the contact is treated as flat ground
			// facing world up.
			sharedNormal = new Vector3(0f, 1f, 0f);
			averageWheelLength /= numGroundContacts;
			// The single contact point sits straight below the body centre at the mean ray
			// distance, and its velocity loses its vertical part, so only sliding is resisted.
			sharedContact = rigidbody.position + normalized * averageWheelLength;
			sharedContactVel = rigidbody.GetPointVelocity(sharedContact);
			sharedContactVel -= sharedNormal * Vector3.Dot(sharedNormal, sharedContactVel);
			if (!Input.GetKey("up") && !Input.GetKey("down") && !Input.GetKey("space"))
			{
				generalVectors[1] = transform.TransformDirection(new Vector3(1f, 0f, 0f));
				generalVectors[0] = sharedContactVel - generalVectors[1] * Vector3.Dot(generalVectors[1], sharedContactVel);
				generalVectors[0] = generalVectors[0] - up * Vector3.Dot(generalVectors[0], up);
				float groundSpeed = Vector3.Dot(transform.TransformDirection(new Vector3(0f, 0f, 1f)), generalVectors[0]);
				// wheelSpeed is set equal to groundSpeed first, so the drag step after it leaves
				// the value unchanged; the wheels freewheel at ground speed.
				wheelSpeed = groundSpeed;
				if (wheelSpeed > groundSpeed)
				{
					wheelSpeed = Mathf.Max(wheelSpeed - wheelDrag, groundSpeed);
				}
				else
				{
					wheelSpeed = Mathf.Min(wheelSpeed + wheelDrag, groundSpeed);
				}
			}
			// Forward axis flattened onto the ground plane; turnScale takes half the car's forward
			// ground speed plus half of wheelSpeed, so the yaw target grows with speed and
			// steering does nothing when both are zero.
			generalVectors[0] = transform.TransformDirection(new Vector3(0f, 0f, 1f));
			generalVectors[0] = generalVectors[0] - sharedNormal * Vector3.Dot(generalVectors[0], sharedNormal);
			float turnScale = Vector3.Dot(generalVectors[0], sharedContactVel) * 0.5f;
			generalVectors[0].Normalize();
			generalVectors[0] = generalVectors[0] * wheelSpeed;
			turnScale += wheelSpeed * 0.5f;
			// What remains is slip: the contact velocity minus the wheels' forward velocity.
			sharedContactVel -= generalVectors[0];
			// Friction is scaled by the share of wheels touching, so two contacts out of four
			// halve it.
			friction = GetFriction(sharedContactVel.magnitude) * (numGroundContacts * 0.25f);
			ApplyPointVelocity(rigidbody, sharedContact, sharedContactVel * (0f - friction));
			// Moves the yaw rate toward spinSpeed * turnScale by the fraction friction each step
			// and leaves the other angular axes untouched.
			rigidbody.angularVelocity = rigidbody.angularVelocity - new Vector3(0f, (rigidbody.angularVelocity.y - spinSpeed * turnScale) * friction, 0f);
		}
	}

	public virtual void OnGUI()
	{
		// Debug labels showing the current friction factor and spin speed.
		GUI.Label(new Rect(5f, 5f, 100f, 20f), string.Empty + friction);
		GUI.Label(new Rect(5f, 25f, 100f, 20f), string.Empty + spinSpeed);
	}

	public virtual void ApplyPointVelocity(Rigidbody rigidbody, Vector3 position, Vector3 velocity)
	{
		ApplyPointVelocity(rigidbody, position, velocity, inverseMoment);
	}

	/// <summary>
	/// Scales the requested change by |v| / (|r x v| * inverseMoment * |r| + |v|) and applies it as
	/// linear and angular parts. Example: r = (1,0,0), v = (0,2,0) and inverseMoment 1 give r x v =
	/// (0,0,2), a denominator of 2 + 2 = 4 and a scale of 0.5, so velocity gains (0,1,0) and
	/// angular velocity gains (0,0,1). A zero denominator sets the scale to 1.
	/// </summary>
	public virtual void ApplyPointVelocity(Rigidbody rigidbody, Vector3 position, Vector3 velocity, float inverseMoment)
	{
		Vector3 pointPos = position - rigidbody.position;
		Vector3 angleVelAdd = Vector3.Cross(pointPos, velocity) * inverseMoment;
		float angleVelAddMag = angleVelAdd.magnitude * pointPos.magnitude + velocity.magnitude;
		float velMag = velocity.magnitude;
		if (angleVelAddMag != 0f)
		{
			velMag /= angleVelAddMag;
		}
		else
		{
			velMag = 1f;
		}
		rigidbody.velocity = rigidbody.velocity + velocity * velMag;
		rigidbody.angularVelocity = rigidbody.angularVelocity + angleVelAdd * velMag;
	}

	/// <summary>
	/// Linearly interpolates frictionLookup at diff * inverseFrictionScale: a scaled 2.3 gives 0.7
	/// * lookup[2] + 0.3 * lookup[3], and scaled values of 5 or more return lookup[5].
	/// </summary>
	public virtual float GetFriction(float diff)
	{
		diff *= inverseFrictionScale;
		int diffInd = Mathf.FloorToInt(diff);
		diff -= diffInd;
		if (diffInd >= 5)
		{
			return frictionLookup[5];
		}
		return frictionLookup[diffInd] * (1f - diff) + frictionLookup[diffInd + 1] * diff;
	}

	public virtual void Main()
	{
	}
}
