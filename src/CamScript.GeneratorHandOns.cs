using UnityEngine;
using System.Collections;

// The rest of the four partial Boo generator classes of CamScript.MenuAndRoundGenerators.cs and
// CamScript.BotGenerators.cs.
// Each missing GetEnumerator or MoveNext hands on to the C# coroutine the class repeats.
public partial class CamScript : MonoBehaviour
{
	internal sealed partial class DrawTopGenerator
	{
		internal int currentTab;
		internal CamScript self;

		// Hands on to drawTop: steps its IEnumerator and yields what it yields.
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			IEnumerator inner = self.drawTop(currentTab);
			while (inner.MoveNext())
				yield return inner.Current;
		}

		internal sealed partial class DrawTopEnumerator
		{
			internal int currentTab;
			internal CamScript self;
		}
	}

	internal sealed partial class BotAIGenerator
	{
		internal sealed partial class BotAIEnumerator
		{
			internal IEnumerator inner;

			// Hands on to BotAI: steps its IEnumerator and yields what it yields.
			public override bool MoveNext()
			{
				if (inner == null)
					inner = self.BotAI(myId);
				if (_state != 1 && inner.MoveNext())
					return Yield(2, (YieldInstruction)inner.Current);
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
