/*
 * Sets a Slider on the same GameObject, either jumping to a value or animating to it; if there is
 * no Slider, SetData does nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIProgressBar : MonoBehaviour
{
   private Slider _slider;

   private void Awake()
   {
      _slider = GetComponent<Slider>();
   }

   public void SetData(float maxValue, float needValue, float oldValue, bool needAnimation)
   {
      if (_slider != null)
      {
         _slider.maxValue = maxValue;
         // Both values are raised to at least a twentieth of the max, e.g. max 100 gives 5, so the
         // bar never looks empty.
         float minValue = maxValue / 20;

         oldValue = Mathf.Clamp(oldValue, minValue, maxValue);
         needValue = Mathf.Clamp(needValue, minValue, maxValue);
         // Stops any running tween so an earlier animation cannot overwrite the new value.
         _slider.DOKill();
         
         if (needAnimation)
         {
            _slider.value = oldValue;
            // The bar starts at the old value and animates to the new value over 0.6 seconds after
            // a 2-second delay.
            _slider.DOValue(needValue, 0.6f).SetDelay(2);
         }
         else
         {
            _slider.value = needValue;
         }
         
      }
   }
}
