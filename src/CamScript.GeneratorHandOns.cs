using UnityEngine;
using System.Collections;

// The rest of the four partial Boo generator classes of CamScript.11.cs and CamScript.13.cs.
// Each missing GetEnumerator or MoveNext hands on to the C# coroutine the class repeats.
public partial class CamScript : MonoBehaviour
{
	internal sealed partial class h
	{
		internal int cn;
		internal CamScript co;

		// Hands on to drawTop: steps its IEnumerator and yields what it yields.
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			IEnumerator inner = co.drawTop(cn);
			while (inner.MoveNext())
				yield return inner.Current;
		}

		internal sealed partial class o
		{
			internal int cp;
			internal CamScript cq;
		}
	}

	internal sealed partial class aj
	{
		internal sealed partial class ak
		{
			internal IEnumerator dv;

			// Hands on to BotAI: steps its IEnumerator and yields what it yields.
			public override bool MoveNext()
			{
				if (dv == null)
					dv = du.BotAI(dt);
				if (_state != 1 && dv.MoveNext())
					return Yield(2, (YieldInstruction)dv.Current);
				YieldDefault(1);
				return false;
			}
		}
	}

	internal sealed partial class HeadingTurnGenerator
	{
		internal sealed partial class HeadingTurnEnumerator
		{
			internal IEnumerator inner;

			// Hands on to Bot180: steps its IEnumerator and yields what it yields.
			public override bool MoveNext()
			{
				if (inner == null)
					inner = self.Bot180(adjustedId, dir);
				if (_state != 1 && inner.MoveNext())
					return Yield(2, (YieldInstruction)inner.Current);
				YieldDefault(1);
				return false;
			}
		}
	}
}
