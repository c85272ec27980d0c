using UnityEngine;

/// <summary>
/// 3D menu slider: pressed and dragged, its value follows the mouse along its collider's local x,
/// from _minValue at the left end to _maxValue at the right end, and its knob moves there.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(ClickableScript))]
public class SliderScript : MonoBehaviour
{
	public System.Action<float> ValueChanged;

	public float _minValue = 0.0f;
	public float _maxValue = 1.0f;
	public Transform _knob;

	private ClickableScript _clickable;
	private BoxCollider _box;
	private bool _dragging;

	private void Awake()
	{
		ValueChanged += (x) => {};
		_clickable = GetComponent<ClickableScript>();
		_box = GetComponent<BoxCollider>();
	}

	void Start()
	{
		_clickable.ClickedDown += () => { _dragging = true; };
		_clickable.ClickedUp += () => { _dragging = false; };
	}

	void Update()
	{
		if (_dragging) {
			Ray ray = _clickable._guiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (collider.Raycast(ray, out hit, 1000.0f)) {
				float x = transform.worldToLocalMatrix.MultiplyPoint3x4(hit.point).x;
				SetValue(_minValue + (x - Left()) / _box.size.x * (_maxValue - _minValue));
			}
		}
	}

	public void SetValue(float value)
	{
		value = Mathf.Clamp(value, _minValue, _maxValue);
		if (_knob != null) {
			Vector3 p = _knob.localPosition;
			p.x = Left() + (value - _minValue) / (_maxValue - _minValue) * _box.size.x;
			_knob.localPosition = p;
		}
		ValueChanged(value);
	}

	float Left()
	{
		return _box.center.x - _box.size.x * 0.5f;
	}
}
