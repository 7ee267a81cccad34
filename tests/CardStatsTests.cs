using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CardStatsTests
{
    [Fact]
    public void KeeperCardShowsReflexesAndReachWhereOutfieldCardsShowDefenceAndStamina()
    {
        SoccerPlayerChar keeper = ScriptableObject.CreateInstance<SoccerPlayerChar>();
        keeper.position = SoccerPosition.GoalKeeper;
        keeper.TIR = 6;
        keeper.VEL = 7;
        keeper.REG = 7;
        keeper.PAS = 5;
        keeper.DEF_REF = 14;
        keeper.RES_ALC = 12;
        SoccerPlayerChar forward = ScriptableObject.CreateInstance<SoccerPlayerChar>();
        forward.position = SoccerPosition.Forward;
        forward.DEF_REF = 5;
        forward.RES_ALC = 10;

        Assert.Equal("TIR: 6/100\nVEL: 7/100\nREG: 7/100\nPAS: 5/100\nREF: 14/100\nALC: 12/100\nPromedio: 8.5/100", keeper.ObtenerStatsTexto());
        Assert.Contains("DEF: 5/100\nRES: 10/100\nPromedio: 2.5/100", forward.ObtenerStatsTexto());
    }
}
