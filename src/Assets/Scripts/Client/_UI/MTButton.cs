/*
 * Button subclass that enlarges itself while pressed and returns to its starting scale when the
 * pointer leaves, on top of the base Button behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MTButton : Button, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    private Vector3 _initScale;

    void Start()
    {
        _initScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        // Scales from the Start-time scale, not the current one, so repeated presses never
        // compound: (1,1,1) becomes (1.1,1.1,1.1).
        transform.localScale = _initScale * 1.1f;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        transform.localScale = _initScale;
    }
}
