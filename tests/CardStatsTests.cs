/*
 * Checks the stats text and average for both card types. A keeper shows its DEF_REF and RES_ALC
 * fields as REF and ALC, and an outfielder shows the same fields as DEF and RES. PlayerData picks
 * which stats count by its position string.
 */
using UnityEngine;
using Xunit;

public class CardStatsTests
{
    [Fact]
    public void ACardShowsAKeepersReflexesAndReachAndAnOutfieldersDefenceAndStamina()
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

        // Keeper average: (6+7+7+5+14+12)/6 = 51/6 = 8.5.
        Assert.Equal("TIR: 6/100\nVEL: 7/100\nREG: 7/100\nPAS: 5/100\nREF: 14/100\nALC: 12/100\nPromedio: 8.5/100", keeper.ObtenerStatsTexto());
        // The forward's other stats stay at zero, so its average is (5+10)/6 = 2.5.
        Assert.Contains("DEF: 5/100\nRES: 10/100\nPromedio: 2.5/100", forward.ObtenerStatsTexto());
    }

    [Fact]
    public void PlayerDataAveragesAKeepersThreeStatsAndAnOutfieldersSix()
    {
        PlayerData keeper = new PlayerData { position = "Portero", TIR = 60, REF = 14, ALC = 12 };
        PlayerData forward = new PlayerData { position = "Delantero", TIR = 14, VEL = 11, REG = 11, PAS = 6, DEF = 5, RES = 10, REF = 60 };

        // A "Portero" lists only REF, ALC and RES, so TIR = 60 is left out: (14+12+0)/3 ≈ 8.67,
        // shown as 8.7.
        Assert.Equal("REF: 14/100\nALC: 12/100\nRES: 0/100\nPromedio: 8.7/100", keeper.ObtenerStatsTexto());
        // Six stats count for "Delantero": (14+11+11+6+5+10)/6 = 57/6 = 9.5, and REF = 60 is not
        // among them.
        Assert.Equal(9.5f, forward.Promedio);
        Assert.Equal("TIR: 14/100\nVEL: 11/100\nREG: 11/100\nPAS: 6/100\nDEF: 5/100\nRES: 10/100\nPromedio: 9.5/100", forward.ObtenerStatsTexto());
    }
}
