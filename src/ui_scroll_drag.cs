/*
 * Turns a vertical drag longer than 80 pixels into one step of the sound list.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ui_scroll_drag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{

    public s_soundlist s_soundlist_scene;

    private Vector3 _startTouchPos;

    //-1 向下，1 向上
    private int _direction;

    public void OnBeginDrag(PointerEventData eventData)
    {
        _startTouchPos = eventData.position;
        _direction = 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only the latest movement counts, so a drag that reverses takes its final direction.
        if (eventData.position.y < _startTouchPos.y)
        {
            _direction = -1;
        }
        else if(eventData.position.y > _startTouchPos.y)
        {
            _direction = 1;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float offsetFloat = Math.Abs(eventData.position.y - _startTouchPos.y);

        // E.g. start y 500, end y 600: offset 100 exceeds 80 and direction is 1, so next is
        // called.
        if (offsetFloat > 80)
        {
            if (_direction == 1)
            {
                s_soundlist_scene._btnNext_click();
            }
            else
            {
                s_soundlist_scene._btnPre_click();
            }
        }
    }

}
