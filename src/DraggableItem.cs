/*
 * Lets an ingredient card be dragged between the ingredient list and the meal slots. Inizializza
 * must run first, because it stores the data and canvas and adds the CanvasGroup that the drag
 * handlers use. While dragging, the card is lifted onto the canvas root and stops blocking
 * raycasts, and the slot it came from, kept in parentMealSlot, is freed at once. On release,
 * dropping on the list area removes the card from the meal and rebuilds it in the list. Dropping
 * on a MealSlot is left to that slot's OnDrop, and anything else sends the card back where it came
 * from.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class DraggableItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private IngredienteData mioIngrediente;
    private Canvas canvas;
    private RectTransform rectTransform;
    private CanvasGroup canvasGroup;

    public Transform parentOriginale;
    public MealSlot parentMealSlot;
    public void Inizializza(IngredienteData ingrediente, Canvas parentCanvas)
    {
        mioIngrediente = ingrediente;
        canvas = parentCanvas;

        // Assicurati di aver chiamato l'immagine "Icona" e il testo "Nome" nel prefab
        Image immagine = transform.Find("Icona").GetComponent<Image>();

        // Packaged ingredients show their pantry icon instead of the normal one.
        if(ingrediente.èConfezionato == true)
        {
            immagine.sprite = ingrediente.iconaDispensa;
        } else
        {
            immagine.sprite = ingrediente.icona;
        }

        TextMeshProUGUI testo = transform.Find("Nome").GetComponent<TextMeshProUGUI>();
        testo.text = ingrediente.nomeIngrediente;

        rectTransform = GetComponent<RectTransform>();
        canvasGroup = gameObject.AddComponent<CanvasGroup>();
    }
    public IngredienteData GetIngrediente()
    {
        return mioIngrediente;
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        // 1. MAGIA QUI: Prima di seminare lo spazio vuoto, spegniamo l'ombra!
        PastoManager.instance.MostraOggettoDrag();
        CursorManager.instance.SetDragCursor();
        canvasGroup.alpha = 0.6f;
        // With raycast blocking off, the pointer sees through the card, so the raycast at release
        // finds the slot or list area underneath.
        canvasGroup.blocksRaycasts = false;

        parentOriginale = transform.parent;
        // Reparenting to the canvas root makes the card the last child, so it is drawn above the
        // rest of the UI while it moves.
        transform.SetParent(canvas.transform);
        if (parentMealSlot != null)
        {
            parentMealSlot.PrepareForDragOut();
        }

        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayDragStart();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Pointer delta is in screen pixels, so it is divided by the canvas scale. With
        // scaleFactor 2, a 10 px move shifts the card by 5 units.
        rectTransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // 1. Riaccendiamo l'ombra del pasto
        PastoManager.instance.NascondiOggettoDrag();

        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        CursorManager.instance.SetDefaultCursor();
        GameObject oggettoSottoMouse = eventData.pointerCurrentRaycast.gameObject;

        if (oggettoSottoMouse != null && oggettoSottoMouse.CompareTag("IngredientListArea"))
        {
            if (parentMealSlot != null)
            {
                PastoManager.instance.RimuoviIngredienteDalPasto(mioIngrediente, parentMealSlot.tipoPasto);
                parentMealSlot.SvuotaSlot();
                PastoManager.instance.RicreaIngredienteNellaLista(mioIngrediente);
                Destroy(gameObject);

                if (AudioManager.instance != null) AudioManager.instance.PlayRemove();
            }
            else
            {
                // S'è tirato fuori per sbaglio dalla sua zona iniziale
                transform.SetParent(parentOriginale);
                rectTransform.anchoredPosition = Vector2.zero;
            }
        }

        else if (oggettoSottoMouse == null || (oggettoSottoMouse != null && oggettoSottoMouse.GetComponent<MealSlot>() == null))
        {
            // È stato lanciato nel vuoto: se veniva da uno slot, ripristina lo slot e lo spazio vuoto
            if (parentMealSlot != null)
            {
                parentMealSlot.RestoreAfterDragOut(this);
                transform.SetParent(parentOriginale);
                rectTransform.anchoredPosition = Vector2.zero;
            }
            else
            {
                transform.SetParent(parentOriginale);
                rectTransform.anchoredPosition = Vector2.zero;
            }
        }
    }
}
