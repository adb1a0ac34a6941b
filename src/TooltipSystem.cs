/*
 * Shows one shared tooltip panel that follows the mouse. Awake sets the static instance and finds
 * the enclosing Canvas, and the static Show and Hide act on that instance. Each frame while the
 * panel is active, Update converts the screen mouse position into the canvas's local space and
 * places the panel there, shifted by offset.
 */
using UnityEngine;
using TMPro;

public class TooltipSystem : MonoBehaviour
{
    public static TooltipSystem instance;

    [SerializeField] private GameObject tooltipPanel;
    [SerializeField] private TextMeshProUGUI tooltipText;

    private RectTransform tooltipRectTransform;
    private Canvas parentCanvas; 
    [SerializeField] private Vector2 offset = new Vector2(0, -30);

    void Awake()
    {
        instance = this;
        tooltipRectTransform = tooltipPanel.GetComponent<RectTransform>();
        
        // Troviamo il Canvas genitore all'avvio per prendere la "scrivania virtuale"
        parentCanvas = tooltipPanel.GetComponentInParent<Canvas>();
        
        if (parentCanvas == null)
        {
            Debug.LogError("ERRORE: Il TooltipPanel non si trova all'interno di un Canvas!");
        }
    }

    void Update()
    {
        if (tooltipPanel.activeSelf && parentCanvas != null)
        {
            Vector2 mouseLocalPosInCanvas;
            
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                parentCanvas.transform as RectTransform,
                Input.mousePosition,
                parentCanvas.worldCamera, 
                out mouseLocalPosInCanvas
            );

            tooltipRectTransform.anchoredPosition = mouseLocalPosInCanvas + offset;
        }
    }

    public static void Show(string message)
    {
        instance.tooltipText.text = message;
        instance.tooltipPanel.SetActive(true);
        // Positioning immediately puts the panel at the cursor on the frame it appears, not where
        // it last was.
        instance.Update(); 
    }

    public static void Hide()
    {
        instance.tooltipPanel.SetActive(false);
    }
}
