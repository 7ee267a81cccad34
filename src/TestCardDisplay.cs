/*
 * Shows one SoccerPlayerChar card in a detail panel and can push it into the match's first team.
 * MostrarCarta stores the card and fills the image and texts. AgregarCartaAlEquipo reuses that
 * stored card, so a card must be shown before it can be added.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TestCardDisplay : MonoBehaviour
{
    [Header("UI Referencias")]
    [SerializeField] private Image imageCard;
    [SerializeField] private Text nameText;
    [SerializeField] private Text descriptionText;
    [SerializeField] private Text positionText;
    [SerializeField] private Text statsText;

    private SoccerPlayerChar cartaActual;

    /// <summary>
    /// Muestra una carta en los textos correspondientes.
    /// </summary>
    public void MostrarCarta(SoccerPlayerChar character)
    {
        cartaActual = character;
        ActualizarUI();
    }

    /// <summary>
    /// Guarda la carta actual en el equipo del jugador.
    /// </summary>
    public void AgregarCartaAlEquipo()
    {
        if (cartaActual == null)
        {
            Debug.LogWarning("No hay carta seleccionada para agregar.");
            return;
        }

        // Team1 is indexed like an array, so ToList is needed to use FindIndex. The lookup returns
        // the first member with exactly the same position, or -1 when none has it.
        int firstMatchingIndex = MatchManager.Instance.Team1.ToList().FindIndex(x => x.character.position == cartaActual.position);

        if(firstMatchingIndex >= 0)
        {
            MatchManager.Instance.Team1[firstMatchingIndex].UpdateCharacter(cartaActual);
        }
        // PrepareTeams runs whether or not a member was replaced above.
        MatchManager.Instance.PrepareTeams();

        Debug.Log($"Carta agregada al equipo: {cartaActual.name} ({cartaActual.position})");
    }

    private void ActualizarUI()
    {
        // When no card has been set, the panel keeps whatever it showed before.
        if (cartaActual == null)
        {
            return;
        }

        if (imageCard != null)
            imageCard.sprite = cartaActual.portrait;

        if (nameText != null)
            nameText.text = cartaActual.name ?? "";

        if (descriptionText != null)
            descriptionText.text = cartaActual.description;

        if (positionText != null)
            positionText.text = $"Posición: {cartaActual.position}";

        if (statsText != null)
            statsText.text = cartaActual.ObtenerStatsTexto();
    }
}
