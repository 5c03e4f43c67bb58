using UnityEngine;

// A paving stone of the spitting test: the pan, the pot or the wok can be laid on it.
public class PavingStoneZone : InteractiveZone
{
	public enum ContainedObjects { Nothing, Pan, Pot, Wok }

	public ContainedObjects mContainsObject = ContainedObjects.Nothing;

	// The order of the three objects on the three stones is the case (the spit's animation):
	// 0 Pan-Pot-Wok, 1 Pan-Wok-Pot, 2 Pot-Pan-Wok, 3 Pot-Wok-Pan, 4 Wok-Pan-Pot, 5 Wok-Pot-Pan;
	// -1 while a stone is empty or an object is missing.
	public static int GetCase(PavingStoneZone[] stones)
	{
		int first = (int)stones[0].mContainsObject;
		int second = (int)stones[1].mContainsObject;
		int third = (int)stones[2].mContainsObject;
		if (first == 0 || second == 0 || third == 0 || first == second || second == third || first == third)
		{
			return -1;
		}
		return (first - 1) * 2 + (second > third ? 1 : 0);
	}
}
