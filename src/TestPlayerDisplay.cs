/*
 * Small pitch marker for one player. MostrarCarta sets its image and name from a SoccerPlayerChar,
 * and ActualizarPosicion places it from normalised pitch coordinates inside its parent panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestPlayerDisplay : MonoBehaviour
{
    [Header("Referencias UI")]
    [SerializeField] private Image playerImage;
    [SerializeField] private Text playerText;

    private SoccerPlayerChar cartaActual;

    /// <summary>
    /// Muestra una carta en los textos correspondientes.
    /// </summary>
    public void MostrarCarta(SoccerPlayerChar character)
    {
        cartaActual = character;
        ActualizarUI();
    }

    public void ActualizarPosicion(Vector3 position)
    {
        RectTransform panel = transform.parent.GetComponent<RectTransform>();
        // The panel's pixel size is the parent's anchor span times the screen size. For example,
        // anchors from 0.1 to 0.9 horizontally on a 1920-wide screen give 1536.
        Vector2 panelSize = new Vector2((panel.anchorMax.x - panel.anchorMin.x)*Screen.width, (panel.anchorMax.y - panel.anchorMin.y)*Screen.height);
        // x and z are each scaled by half the panel size, so in that example x = 1 puts the marker
        // 768 px from the parent's origin. The input y is ignored, and the marker's current local
        // z is kept.
        transform.GetComponent<RectTransform>().SetLocalPositionAndRotation(new Vector3(0.5f * position.x * panelSize.x, 0.5f * position.z * panelSize.y, transform.GetComponent<RectTransform>().localPosition.z), Quaternion.identity);
        Debug.Log(transform.GetComponent<RectTransform>().position);
    }

    private void ActualizarUI()
    {
        if (cartaActual == null)
        {
            return;
        }

        if (playerImage != null)
            playerImage.sprite = cartaActual.cardImage;

        if (playerText != null)
            playerText.text = cartaActual.name ?? "";
    }
}
