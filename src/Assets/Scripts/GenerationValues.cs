using UnityEngine;

// Per rank: the colonists to settle (rising by 2 a rank) and the rounds to do it in (8 to 12).
public static class GenerationValues
{
    public static int PlayerScoreGoal(int rank)
    {
        return 6 + 2 * rank;
    }

    public static int GetNumRounds(int rank)
    {
        return Mathf.Min(8 + (rank - 1) / 2, 12);
    }
}
