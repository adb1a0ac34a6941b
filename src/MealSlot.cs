/*
 * Acts as a drop target that holds at most one ingredient card for its meal type and mirrors every
 * change into PastoManager. OnDrop accepts a card only while the slot is empty, first taking the
 * card out of its previous slot. The card calls PrepareForDragOut when a drag starts and
 * RestoreAfterDragOut when a drag from here lands nowhere, so the slot frees itself and can take
 * the card back. The slot's own Image is the empty placeholder and is hidden while a card is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
public class MealSlot : MonoBehaviour, IDropHandler
{
    public TipoPasto tipoPasto;

    private Image iconaSlot;
    private IngredienteData ingredienteContenuto;
    void Awake()
    {
        iconaSlot = GetComponent<Image>();
    }
    public void OnDrop(PointerEventData eventData)
    {
        DraggableItem item = eventData.pointerDrag.GetComponent<DraggableItem>();

        // Only an empty slot accepts a card; ingredienteContenuto alone decides whether the slot
        // counts as occupied.
        if (item != null && ingredienteContenuto == null)
        {
            // 1. Se l'item veniva da un altro slot (es. Colazione -> Pranzo)
            if (item.parentMealSlot != null)
            {
                MealSlot vecchioSlot = item.parentMealSlot;
                PastoManager.instance.RimuoviIngredienteDalPasto(item.GetIngrediente(), vecchioSlot.tipoPasto);
                vecchioSlot.SvuotaSlot();
            }
            // 2. Aggiorna lo slot corrente salvando il DATO
            ingredienteContenuto = item.GetIngrediente();
            iconaSlot.enabled = false;

            if (AudioManager.instance != null)
            {
                AudioManager.instance.PlayDrop();
            }
            
            PastoManager.instance.AggiungiIngredienteAlPasto(ingredienteContenuto, tipoPasto);

            // 3. Aggancia l'oggetto allo slot e tienilo CENTRATO
            item.parentMealSlot = this;
            item.transform.SetParent(this.transform);
            CenterItem(item.GetComponent<RectTransform>());
        }
    }
    public void PrepareForDragOut()
    {
        // An empty slot has nothing to free.
        if (ingredienteContenuto == null) return;

        // Liberiamo subito lo slot logico e ripristiniamo lo slot vuoto
        iconaSlot.enabled = true;
        PastoManager.instance.RimuoviIngredienteDalPasto(ingredienteContenuto, tipoPasto);
        ingredienteContenuto = null;
    }

    public void RestoreAfterDragOut(DraggableItem returnedDraggable)
    {
        // Se l'utente annulla o rilascia fuori nel vuoto, ripristina lo slot e rimette l'oggetto dentro
        iconaSlot.enabled = false;
        ingredienteContenuto = returnedDraggable.GetIngrediente();
        PastoManager.instance.AggiungiIngredienteAlPasto(ingredienteContenuto, tipoPasto);

        returnedDraggable.transform.SetParent(this.transform);
        CenterItem(returnedDraggable.GetComponent<RectTransform>());
    }

    public void SvuotaSlot()
    {
        ingredienteContenuto = null;
        iconaSlot.enabled = true;

        // Destroys every child, so a card still parented here is removed too.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    private void CenterItem(RectTransform itemRect)
    {
        // Centred anchors and pivot with a zero offset put the card in the middle of the slot
        // whatever its earlier anchoring. The scale reset undoes the scale adjustment SetParent
        // made to keep the world size.
        itemRect.anchorMin = new Vector2(0.5f, 0.5f);
        itemRect.anchorMax = new Vector2(0.5f, 0.5f);
        itemRect.pivot = new Vector2(0.5f, 0.5f);
        itemRect.anchoredPosition = Vector2.zero;
        itemRect.localScale = Vector3.one;
    }
}
