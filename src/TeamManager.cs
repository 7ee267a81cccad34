/*
 * Keeps a roster of PlayerData and mirrors it onto fixed UI slots. On Start the list is cleared,
 * filled with one of two hardcoded five-player lineups chosen by isteamplayer, and then drawn.
 * AgregarJugador swaps a card in by position and redraws. Each redraw first empties the name
 * texts. It then fills the goalkeeper, defence and forward slots directly, and fills the midfield
 * slots by the first empty text, so the roster list and the serialized UI references are the state
 * these steps share.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamManager : MonoBehaviour
{
    [Header("Configuración del equipo")]
    public string teamName = "Equipo del Jugador";
    /// <summary>
    /// Anything assigned here in the inspector is discarded by the Clear in
    /// InicializarEquipoPorDefecto.
    /// </summary>
    public List<PlayerData> jugadores = new List<PlayerData>();

    /// <summary>
    /// Carga automática del equipo al iniciar.
    /// </summary>
    void Start()
    {
        // The order matters because ActualizarUI reads jugadores, so the roster must be filled
        // before it is drawn.
        InicializarEquipoPorDefecto();
        ActualizarUI();
    }

    /// <summary>
    /// Crear equipo base de jugadores.
    /// </summary>
    private void InicializarEquipoPorDefecto()
    {
        // Clearing first means that each Start yields exactly the five hardcoded entries of one
        // lineup.
        jugadores.Clear();
        // Both lineups have the same shape: one goalkeeper, one defender, two midfielders and one
        // forward.
        if (isteamplayer)
        {
            // Sprites come from Resources.Load, which yields null when no asset matches the name.
            // ActualizarSlot skips a null thumbnail, leaving the slot's previous sprite in place.
            jugadores.Add(new PlayerData
            {
                id = "P1",
                name = "Félix",
                species = "Gato doméstico atigrado",
                rarity = "Común",
                position = "Portero",
                description = "Nacido en los tejados de la ciudad, aprendió a sobrevivir entre sombras y luces de neón...",
                TIR = 6, VEL = 7, REG = 7, PAS = 5, REF = 14, ALC = 12,
                image = Resources.Load<Sprite>("portero1"),
                imagesmall = Resources.Load<Sprite>("portero1-small")
            });

            jugadores.Add(new PlayerData
            {
                id = "D1",
                name = "Rudo",
                species = "Oso pardo",
                rarity = "Común",
                position = "Defensa",
                description = "Creció en los bosques más fríos, entre montañas y ríos donde aprendió a sobrevivir por instinto...",
                TIR = 7, VEL = 6, REG = 5, PAS = 7, DEF = 14, RES = 12,
                image = Resources.Load<Sprite>("defensa1"),
                imagesmall = Resources.Load<Sprite>("defensa1-small")
            });

            jugadores.Add(new PlayerData
            {
                id = "M2",
                name = "Lupo",
                species = "Lobo gris",
                rarity = "Común",
                position = "Mediocampo",
                description = "Criado en manada, entiende el valor del grupo por encima del individuo...",
                TIR = 8, VEL = 11, REG = 10, PAS = 12, DEF = 6, RES = 11,
                image = Resources.Load<Sprite>("mediocampo2"),
                imagesmall = Resources.Load<Sprite>("mediocampo2-small")
            });

            jugadores.Add(new PlayerData
            {
                id = "M4",
                name = "Toby",
                species = "Perro labrador retriever",
                rarity = "Común",
                position = "Mediocampo",
                description = "Creció entre humanos, aprendiendo el valor del compañerismo y la lealtad...",
                TIR = 7, VEL = 11, REG = 13, PAS = 10, DEF = 7, RES = 9,
                image = Resources.Load<Sprite>("mediocampo4"),
                imagesmall = Resources.Load<Sprite>("mediocampo4-small")
            });

            jugadores.Add(new PlayerData
            {
                id = "A1",
                name = "Leonel",
                species = "León africano",
                rarity = "Común",
                position = "Delantero",
                description = "Nacido en las llanuras doradas, desde joven aprendió lo que significa liderar...",
                TIR = 14, VEL = 11, REG = 11, PAS = 6, DEF = 5, RES = 10,
                image = Resources.Load<Sprite>("delantero1"),
                imagesmall = Resources.Load<Sprite>("delantero1-small")
            });
        }
        else
        {
            // This is the lineup used when isteamplayer is false; it holds the same position mix
            // as the other branch.
            jugadores.Add(new PlayerData
            {
                id = "P2",
                name = "Ulmo",
                species = "Búho real europeo",
                rarity = "Común",
                position = "Portero",
                description = "Silencioso como el viento nocturno, pasa sus días oculto entre los árboles y sus noches vigilando...",
                TIR = 5, VEL = 8, REG = 6, PAS = 6, REF = 12, ALC = 13,
                image = Resources.Load<Sprite>("portero2"),
                imagesmall = Resources.Load<Sprite>("portero2-small")
            });

            jugadores.Add(new PlayerData
            {
                id = "D2",
                name = "Coraza",
                species = "Tortuga gigante de Aldabra",
                rarity = "Común",
                position = "Defensa",
                description = "Nació bajo el sol abrasador de las islas del Índico. Su paso es lento, pero cada movimiento suyo tiene propósito...",
                TIR = 5, VEL = 5, REG = 6, PAS = 8, DEF = 13, RES = 13,
                image = Resources.Load<Sprite>("defensa2"),
                imagesmall = Resources.Load<Sprite>("defensa2-small")
            });

            jugadores.Add(new PlayerData
            {
                id = "M1",
                name = "Raxo",
                species = "Zorro rojo",
                rarity = "Común",
                position = "Mediocampo",
                description = "Nacido en los campos del norte, aprendió a moverse en silencio y a aprovechar cualquier oportunidad...",
                TIR = 7, VEL = 9, REG = 12, PAS = 13, DEF = 6, RES = 9,
                image = Resources.Load<Sprite>("mediocampo1"),
                imagesmall = Resources.Load<Sprite>("mediocampo1-small")
            });

            jugadores.Add(new PlayerData
            {
                id = "M3",
                name = "Rako",
                species = "Mapache norteamericano",
                rarity = "Común",
                position = "Mediocampo",
                description = "Proveniente de los suburbios y los bosques cercanos, se las ingenia para sobrevivir en cualquier lugar...",
                TIR = 6, VEL = 10, REG = 11, PAS = 12, DEF = 8, RES = 8,
                image = Resources.Load<Sprite>("mediocampo3"),
                imagesmall = Resources.Load<Sprite>("mediocampo3-small")
            });

            jugadores.Add(new PlayerData
            {
                id = "A2",
                name = "Rayo",
                species = "Guepardo africano",
                rarity = "Común",
                position = "Delantero",
                description = "Criado en las sabanas abiertas, aprendió a vivir con el viento como único rival...",
                TIR = 11, VEL = 14, REG = 12, PAS = 8, DEF = 5, RES = 9,
                image = Resources.Load<Sprite>("delantero2"),
                imagesmall = Resources.Load<Sprite>("delantero2-small")
            });
        }
    }

    /// <summary>
    /// A null card is logged and ignored. Otherwise the first roster entry whose position equals
    /// the new card's is replaced in place. The card is appended only when nothing matches, so the
    /// list can grow beyond five. With two "Mediocampo" entries, adding a midfielder always
    /// replaces the earlier one (Lupo in the Félix lineup) and never the second.
    /// </summary>
    public void AgregarJugador(PlayerData nuevo)
    {
        if (nuevo == null)
        {
            Debug.LogWarning("Intentando agregar jugador nulo.");
            return;
        }

        bool encontrado = false;

        // Se intenta reemplazar un jugador de la misma posición
        for (int i = 0; i < jugadores.Count; i++)
        {
            // This is an exact, case-sensitive string comparison, so a position spelled
            // differently falls through to Add.
            if (jugadores[i].position == nuevo.position)
            {
                jugadores[i] = nuevo; // Reemplaza
                encontrado = true;
                break;
            }
        }

        // Si no se encontró jugador de esa posición, lo agrega
        if (!encontrado)
        {
            jugadores.Add(nuevo);
        }
        Debug.Log($"Jugador agregado: {nuevo.name} ({nuevo.position})");
        // The whole UI is redrawn so that the new name appears in its slot at once.
        ActualizarUI();
    }

    private void ActualizarUI()
    {
        // Clearing must come first: midfield placement looks for an empty text, so stale names
        // would make every midfield slot look taken.
        LimpiarSlots();

        // Players are handled in list order, so if several share the goalkeeper, defence or
        // forward position, the last one drawn ends up in that slot.
        foreach (var jugador in jugadores)
        {
            switch (jugador.position)
            {
                case "Portero":
                    ActualizarSlot(porteroSlot, porteroText, jugador);
                    break;

                case "Defensa":
                    ActualizarSlot(defensaSlot, defensaText, jugador);
                    break;

                case "Mediocampo":
                    // Each midfielder takes the lowest-index midfield slot whose text is still
                    // empty. With two midfielders and two slots, the first fills slot 0 and the
                    // second fills slot 1, and a midfielder that finds no empty slot is not shown.
                    for (int i = 0; i < mediocampistaSlots.Count; i++)
                    {
                        if (i < jugadores.Count && mediocampistaTexts[i].text == "")
                        {
                            ActualizarSlot(mediocampistaSlots[i], mediocampistaTexts[i], jugador);
                            break;
                        }
                    }
                    break;

                case "Delantero":
                    ActualizarSlot(delanteroSlot, delanteroText, jugador);
                    break;
            }
        }
    }

    /// <summary>
    /// Only the texts are reset. Sprites keep their last value until a player is drawn into that
    /// slot again, and the midfield text entries are written without a null check.
    /// </summary>
    private void LimpiarSlots()
    {
        if (porteroText != null) porteroText.text = "";
        if (defensaText != null) defensaText.text = "";
        if (delanteroText != null) delanteroText.text = "";
        foreach (var texto in mediocampistaTexts)
        {
            texto.text = "";
        }
    }

    /// <summary>
    /// Either reference may be null. The image and the name are updated independently, so a missing
    /// thumbnail still lets the name show.
    /// </summary>
    private void ActualizarSlot(Image slot, Text text, PlayerData jugador)
    {
        if (slot != null && jugador.imagesmall != null)
            slot.sprite = jugador.imagesmall; // miniatura

        if (text != null)
            text.text = jugador.name;
    }

    /// <summary>
    /// These are assigned in the inspector. The midfield lists are paired by index, and the loop
    /// runs over the slot count while indexing the texts, so the text list needs at least as many
    /// entries as the slot list.
    /// </summary>
    [Header("Referencias UI")]
    [SerializeField] private Image porteroSlot;
    [SerializeField] private Image defensaSlot;
    [SerializeField] private Image delanteroSlot;

    [SerializeField] private Text porteroText;
    [SerializeField] private Text defensaText;
    [SerializeField] private Text delanteroText;

    [SerializeField] private List<Image> mediocampistaSlots = new();
    [SerializeField] private List<Text> mediocampistaTexts = new();

    /// <summary>
    /// True selects the Félix lineup and false selects the Ulmo lineup; it is read once, in Start.
    /// </summary>
    [SerializeField] private bool isteamplayer = false;
}
