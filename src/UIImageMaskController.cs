/*
 * Copies inspector values into the material of an Image so its shader can draw a shaped mask, and
 * records when that Image is clicked. Changes reach the material only when ApplyParams runs,
 * either called directly or from Awake with ApplyOnAwake set. Awake also runs in edit mode here.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIImageMaskController : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler {
	public UnityEngine.UI.Image mask;
	[Space(5)]
	public Texture2D texture;
	public bool clicked;
	public Vector2 position;
	public Vector2 slice;
	public Vector2 size;
	public Vector2 pivot;
	public Vector2 scale;
	public float opacity;
	public float additive;
	public bool flipXY;
	public bool mirrorX;
	public bool mirrorY;
	[Space(5)]
	public bool ApplyOnAwake;
	public bool isOn = true;

	private void Awake()
	{
		if (ApplyOnAwake) ApplyParams();
	}

	public void ApplyParams(){
		if (isOn) {
			mask.material.SetTexture ("_MainTex", texture);
			mask.material.SetFloat ("_MaskCenterX", position.x);
			mask.material.SetFloat ("_MaskCenterY", position.y);
			mask.material.SetFloat ("_MaskSizeX", size.x);
			mask.material.SetFloat ("_MaskSizeY", size.y);
			mask.material.SetFloat ("_MaskPivotX", pivot.x);
			mask.material.SetFloat ("_MaskPivotY", pivot.y);
			// Mirroring negates the scale, so mirrorX with scale.x of 2 sends -2 to the shader.
			mask.material.SetFloat ("_MaskScaleX", mirrorX ? -scale.x : scale.x);
			mask.material.SetFloat ("_MaskScaleY", mirrorY ? -scale.y : scale.y);
			mask.material.SetFloat ("_MaskOpacity", opacity);
			mask.material.SetFloat ("_MaskAdditive", additive);
			// Shader properties take floats, so the bool goes in as 1 or 0.
			mask.material.SetFloat ("_FlipXY", flipXY ? 1 : 0);
			mask.material.SetFloat ("_MaskSliceX", slice.x);
			mask.material.SetFloat ("_MaskSliceY", slice.y);
		}
	}

	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
		// Nothing here resets clicked, so it stays true after the first click.
		clicked = true;
    }
}
