/*
 * Draws both teams from MatchManager onto two arrays of TestPlayerDisplay once, at Start. Display
 * i is paired with player i, so each display array needs at least as many entries as its team.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestTeamManager : MonoBehaviour
{
    private void Start()
    {
        ActualizarUI();
    }

    public void ActualizarUI()
    {
        SoccerPlayer[] playerTeam = MatchManager.Instance.Team1;
        SoccerPlayer[] rivalPlayerTeam = MatchManager.Instance.Team2;

        for(int i=0; i<playerTeam.Length; i++)
        {
            Team1Displays[i].MostrarCarta(playerTeam[i].character);
            Vector3 position = playerTeam[i].startPosition;
            // These divisions produce the values that ActualizarPosicion scales by half the panel
            // size. A player at x = 11 becomes 0.5, which lands a quarter of the panel width from
            // the parent's origin.
            position.x /= 22f;
            position.y = 0;
            position.z /= 11f;
            Team1Displays[i].ActualizarPosicion(position);
            Debug.Log(i+" "+position.ToString());
        }
        for(int j=0; j<rivalPlayerTeam.Length; j++)
        {
            Team2Displays[j].MostrarCarta(rivalPlayerTeam[j].character);
            Vector3 position = rivalPlayerTeam[j].startPosition;
            // The rival team uses the same mapping, so both teams share one coordinate frame on
            // the panel.
            position.x /= 22f;
            position.y = 0;
            position.z /= 11f;
            Team2Displays[j].ActualizarPosicion(position);
            Debug.Log(j+" "+position.ToString());
        }
    }

    [SerializeField] private TestPlayerDisplay[] Team1Displays;
    [SerializeField] private TestPlayerDisplay[] Team2Displays;
}
