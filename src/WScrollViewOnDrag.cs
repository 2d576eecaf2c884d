/*
 * Keeps the static WSceneMap.mapRectIsDraging true from the start of a drag on this object until
 * that drag ends.
 */
using UnityEngine;


using UnityEngine.UI;

using UnityEngine.EventSystems;



public class WScrollViewOnDrag : MonoBehaviour,IBeginDragHandler,IEndDragHandler {

      public void OnEndDrag(PointerEventData eventData) {

            WSceneMap.mapRectIsDraging = false;

      }

      public void OnBeginDrag(PointerEventData eventData){

            WSceneMap.mapRectIsDraging = true;

            

      }

}
