/*
 * Drives one draggable UI card. The card sits in a seat of a DragAndDropContainer and follows the
 * pointer while held. On release it lands in the container under it, falls back to its spawner, or
 * stays put, and then asks the DragAndDropMechanic to re-evaluate the answer. A small state
 * machine picks each frame's position target, and all motion is damped with SmoothDamp toward
 * positionTarget and scaleTarget, using a smooth time that is itself damped. The handlers call
 * into currentContainer and manager, so both must be assigned, in the inspector or through Spawn,
 * before the card is used.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragAndDropDraggable : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    [Header("UI References")]
    [SerializeField]
    private Text sentence;
    /// <summary>
    /// Enabled, highlighted and hinted cards accept pointer input; a dragging or disabled card does
    /// not, so enter and exit events during a drag leave DRAGGING alone. The setter only ever picks
    /// ENABLE or DISABLE.
    /// </summary>
    public bool Interactable
    {
        get
        {
            return state == DraggableState.ENABLE ||
                state == DraggableState.HIGHLIGHTING ||
                state == DraggableState.HINTING;
        }
        set
        {
            state = value ? DraggableState.ENABLE : DraggableState.DISABLE;
        }
    }
    [SerializeField]
    private Image ilustration;
    public Vector2 UserPosition
    {
        get
        {
            // On touch platforms the first touch is used, or Vector2.zero when no finger is down;
            // otherwise the mouse position is used.
            return Input.touchSupported ?
                (Input.touchCount > 0 ? Input.touches[0].position : Vector2.zero) :
                (Vector2)Input.mousePosition;
        }
    }
    [SerializeField]
    private Image background;
    public Color BackgroundColor
    {
        get
        {
            return background != null ? background.color : Color.white;
        }
        set
        {
            if(background != null) 
                background.color = value;
        }
    }
    public string Sentence
    {
        get
        {
            return sentence != null ? sentence.text : string.Empty;
        }
        set
        {
            if(sentence != null)
                sentence.text = value;
        }
    }
    public Sprite Sprite
    {
        get
        {
            return ilustration != null ? ilustration.sprite : null;
        }
        set
        {
            if (ilustration == null)
                return;

            ilustration.sprite = value;

            // A null sprite hides the Image by making it fully transparent; any sprite restores a
            // white tint, overwriting any tint set on that Image before.
            if (value == null)
                ilustration.color = new Color(0, 0, 0, 0);
            else ilustration.color = Color.white;
        }
    }
    public Sprite Background
    {
        get
        {
            return background != null ? background.sprite : null;
        }
        set
        {
            if (background == null)
                return;

            background.sprite = value;

            if (value == null)
                background.color = new Color(0, 0, 0, 0);
            else background.color = Color.white;
        }
    }
    [Header("References")]
    [SerializeField]
    private DragAndDropMechanic manager;
    [SerializeField]
    private DragAndDropContainer spawner;
    [SerializeField]
    private DragAndDropContainer currentContainer;
    private Rect rect;
    [Header("Behaviour Parameters")]
    [SerializeField]
    private float smoothness;
    [SerializeField]
    private Vector3 scaleOnDragging;
    private Vector3 scaleTarget;
    private Vector3 scaleVelocity;
    private Vector2 positionTarget;
    private Vector2 positionVelocity;
    [SerializeField]
    private DraggableState state = DraggableState.DISABLE;
    [SerializeField, Range(0f, 1f)]
    private float center = 0.2f;
    /// <summary>
    /// smoothCurrent is the SmoothDamp time for position and scale, and it glides toward
    /// smoothTarget over smoothness seconds. Setting smoothCurrent = smoothness and smoothTarget =
    /// 0 makes the card lag at first and then follow ever more tightly.
    /// </summary>
    private float smoothCurrent, smoothTarget, smoothVelocity;
    private int times;
    private void Awake()
    {
        rect = GetComponent<RectTransform>().rect;
        scaleTarget = Vector3.one;
        smoothTarget = smoothness;
    }
    private void Update()
    {
        switch (state)
        {
            case DraggableState.ENABLE: Idle(); break;
            // The state handler has a name of its own, so Unity's OnDisable message does not reach
            // it when the card is deactivated or destroyed.
            case DraggableState.DISABLE: Disabled(); break;
            case DraggableState.DRAGGING: Dragging(); break;
            case DraggableState.HIGHLIGHTING: Highlighting(); break;
            case DraggableState.HINTING: Hinting(); break;
        }
    }
    private void UpdateSmooth()
    {
        smoothCurrent = Mathf.SmoothDamp(smoothCurrent, smoothTarget, ref smoothVelocity, smoothness);
    }
    private void UpdateScale()
    {
        transform.localScale = Vector3.SmoothDamp(transform.localScale, scaleTarget, ref scaleVelocity, smoothCurrent);
    }
    private void UpdatePosition()
    {
        transform.position = Vector2.SmoothDamp(transform.position, positionTarget, ref positionVelocity, smoothCurrent);
    }
    public void Spawn(DragAndDropContainer newSpawner, DragAndDropMechanic newManager)
    {
        spawner = newSpawner;
        manager = newManager;
        Reset();
    }
    public void Disable()
    {
        state = DraggableState.DISABLE;
    }
    /// <summary>
    /// Snaps the card straight to its spawner seat at normal scale with no motion, and keeps it
    /// DISABLE for one frame before ResetAnimation enables it, so a press on that frame is ignored.
    /// </summary>
    public void Reset()
    {
        state = DraggableState.DISABLE;
        scaleTarget = Vector3.one;
        currentContainer.LeaveSeat(this);
        currentContainer = spawner;
        positionTarget = currentContainer.GetSeat(this);
        smoothTarget = smoothness;
        transform.localScale = scaleTarget;
        transform.position = positionTarget;
        smoothCurrent = smoothTarget;
        StartCoroutine(ResetAnimation());
    }
    private IEnumerator ResetAnimation()
    {
        yield return null;
        state = DraggableState.ENABLE;
    }
    public void ResetSmooth()
    {
        smoothTarget = 0;
        smoothCurrent = smoothness;
    }
    private void Disabled()
    {
        // A disabled card still re-reads its seat each frame and moves there, exactly like Idle;
        // only its pointer handling differs.
        positionTarget = currentContainer.GetSeat(this);
        UpdateSmooth();
        UpdatePosition();
        UpdateScale();
    }
    private void Idle()
    {
        positionTarget = currentContainer.GetSeat(this);
        UpdateSmooth();
        UpdatePosition();
        UpdateScale();
    }
    private void Dragging()
    {
        positionTarget = UserPosition;
        UpdateSmooth();
        UpdatePosition();
        UpdateScale();
    }
    private void Highlighting()
    {
        // Highlighting and hinting keep the last positionTarget instead of re-reading the seat.
        UpdateSmooth();
        UpdatePosition();
        UpdateScale();
    }
    private void Hinting()
    {
        UpdateSmooth();
        UpdatePosition();
        UpdateScale();
    }
    /// <summary>
    /// Switches to the spawner without setting positionTarget. In ENABLE or DISABLE the next Update
    /// reads the spawner seat; in other states the card keeps its old target.
    /// </summary>
    public void ReturnToBase()
    {
        currentContainer.LeaveSeat(this);
        currentContainer = spawner;
        smoothCurrent = smoothness;
        smoothTarget = 0;
    }
    public void OnPointerDown(PointerEventData data)
    {
        if (Interactable)
        {
            state = DraggableState.DRAGGING;
            smoothCurrent = smoothness;
            smoothTarget = 0f;
            scaleTarget = scaleOnDragging;
            // Moving the card to the last sibling draws it above the other children of its parent
            // while it is dragged.
            transform.SetSiblingIndex(transform.parent.childCount - 1);
        }
    }
    public void OnPointerUp(PointerEventData data)
    {
        // A disabled card ignores the release, as it ignores the press.
        if (state == DraggableState.DISABLE)
            return;

        state = DraggableState.ENABLE;
        // The drop test uses the card's damped position, not the pointer's, so the card lands
        // where it visibly is.
        DragAndDropContainer container = manager.IsOnContainer(transform.position);
        // If the card is over its own container, it keeps its seat. Over another container, it
        // switches to that container. Over no container, it goes back to the spawner, or stays
        // where it is when there is no spawner.
        if (container != currentContainer)
        {
            if (container != null)
            {
                currentContainer.LeaveSeat(this);
                currentContainer = container;
            }
            else if (spawner != null)
            {
                currentContainer.LeaveSeat(this);
                currentContainer = spawner;
            }
        }
        positionTarget = currentContainer.GetSeat(this);
        smoothCurrent = smoothness;
        smoothTarget = 0f;
        scaleTarget = Vector3.one;
        // Runs on every release of an enabled card, including a drop back into the same container.
        manager.SetAnswer();
    }
    public void OnPointerEnter(PointerEventData data)
    {
        if (Interactable)
        {
            state = DraggableState.HIGHLIGHTING;
        }
    }
    public void OnPointerExit(PointerEventData data)
    {
        if (Interactable)
        {
            state = DraggableState.ENABLE;
        }
    }
    /// <summary>
    /// Moves the card like a drop, but without the hit test or SetAnswer. A null container sends
    /// the card to the spawner, and passing the current container still makes the card leave and
    /// re-take its seat.
    /// </summary>
    public void MoveTo(DragAndDropContainer container)
    {
        if (container != null)
        {
            currentContainer.LeaveSeat(this);
            currentContainer = container;
        }
        else if (spawner != null)
        {
            currentContainer.LeaveSeat(this);
            currentContainer = spawner;
        }
        positionTarget = currentContainer.GetSeat(this);
        smoothCurrent = smoothness;
        smoothTarget = 0f;
        scaleTarget = Vector3.one;
    }
    [System.Serializable]
    private enum DraggableState
    {
        ENABLE, DISABLE, DRAGGING, HIGHLIGHTING, HINTING
    }
}
