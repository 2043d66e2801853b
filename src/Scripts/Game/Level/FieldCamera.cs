/*
 * Singleton wrapper around the field's orthographic camera. It slides the camera between HidePos
 * and ShowPos while tweening its orthographic size, and routes static screen/world conversions
 * through the singleton instance. ShowField and HideField each build one DOTween sequence and
 * refuse to start while the field is already in the target state or that sequence still exists.
 * IsFieldShown flips only in the sequence's OnComplete, and other scripts poll it to wait for the
 * field. While the field is shown, Update plays the shine animation every ShineDelay seconds.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

namespace Match3Engine
{
	public class FieldCamera : MonoSingleton<FieldCamera>
	{
		public Animation ShineLine;
		private Camera _cam;

		public float FitWidthScale = 0.83f;
		public float FitHeightScale = 0.95f;
		public float SlotSize = 0.4f;
		public float MinFOV = 2f;
		public float MaxFOV = 5f;

		public float ShineDelay = 15f;
		private float _lastShineTime;

		public float Tween_ShowFieldDuration = 2f;
		public float Tween_HideFieldDuration = 2f;

		public AnimationCurve Tween_ShowFieldMove = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		public AnimationCurve Tween_ShowFieldFOV = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		public AnimationCurve Tween_HideFieldMove = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		public AnimationCurve Tween_HideFieldFOV = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		public Vector3 ShowPos = new Vector3(0f, 0f, -10f);
		public Vector3 HidePos = new Vector3(0f, 10f, -10f);

		public float manualZoomFactor = 0.5f;
		/// <summary>
		/// Orthographic size captured in Init; HideField tweens back to this value.
		/// </summary>
		private float _defaultFOV = 2f;
		private Coroutine _hideRoutine;
		private Coroutine _showRoutine;

		public Camera camera
		{
			get
			{
				if (_cam == null)
				{
					_cam = GetComponent<Camera>();
				}
				return _cam;
			}
		}

		private Sequence _showSequence;
		private Sequence _hideSequence;

		public static Vector3 ScreenToWorldPoint(Vector3 point)
		{
			return MonoSingleton<FieldCamera>.Instance.camera.ScreenToWorldPoint(point);
		}

		public static Vector3 WorldToScreenPoint(Vector3 point)
		{
			return MonoSingleton<FieldCamera>.Instance.camera.WorldToScreenPoint(point);
		}

		/// <summary>
		/// Screen-pixel length of one world unit divided by 100; for example, 80 px per unit gives
		/// 0.8.
		/// </summary>
		public static float GetFieldScale()
		{
			return (FieldCamera.WorldToScreenPoint(Vector2.right) - FieldCamera.WorldToScreenPoint(Vector2.zero)).magnitude / 100;
		}

		public static void PrewarmField() // render the field once with the current camera
		{
			if (MonoSingleton<FieldCamera>.Instance && MonoSingleton<FieldCamera>.Instance.camera)
			{
				// Renders once into a 32x32 temporary texture from ShowPos, then restores the
				// previous texture and position; it does nothing without the singleton or its
				// Camera.
				RenderTexture tempRenderTexture = RenderTexture.GetTemporary(32, 32);
				// save states
				RenderTexture prevTexture = MonoSingleton<FieldCamera>.Instance.camera.activeTexture;
				Vector3 prevPos = MonoSingleton<FieldCamera>.Instance.camera.transform.position;

				var cam = MonoSingleton<FieldCamera>.Instance.camera;
				cam.targetTexture = tempRenderTexture;
				cam.transform.position = MonoSingleton<FieldCamera>.Instance.ShowPos;
				cam.Render();

				cam.targetTexture = prevTexture;
				cam.transform.position = prevPos;

				RenderTexture.ReleaseTemporary(tempRenderTexture);
			}
		}

		public bool IsFieldShown { get; private set; }

		protected override void Init()
		{
			// Starts parked at HidePos; ShowField moves it in.
			transform.position = HidePos;
			_cam = GetComponent<Camera>();
			_defaultFOV = _cam.orthographicSize;
		}

		float GetFieldSize()
		{
			// Screen-pixel margin on each side: 300 by default, or the task panel anchor's screen
			// x when a HUD exists. Twice this value is subtracted from the screen width.
			int indent = 300;
			if (MonoSingleton<HUDController>.Instance != null)
			{
				var taskPanel = _cam.WorldToScreenPoint(MonoSingleton<HUDController>.Instance.taskPanelAnchor.position);
				indent = (int)taskPanel.x;
			}

			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("WIDTH " + FieldAssistant.width);
				Debug.Log("INDENT " + indent);
			}
			// Example: on 1920x1080 with an indent of 300, the ratio is 0.95*1080 / (0.83*1320) ≈
			// 0.94. A 9x9 field then gives width 9*0.4*0.94 ≈ 3.38 and height 3.6, so the size is
			// 3.6, which lies inside the 2..5 clamp.
			float screenRatio = (FitHeightScale * Screen.height) / (FitWidthScale * (Screen.width - indent * 2));
			float width = FieldAssistant.width * SlotSize * screenRatio;
			float height = FieldAssistant.height * SlotSize;
			float size = Mathf.Clamp(width > height ? width : height, MinFOV, MaxFOV);
			return size;
		}

		void Update()
		{
			if (IsFieldShown)
			{
				// _lastShineTime is reset on every hidden frame, so the first shine comes
				// ShineDelay seconds after the show tween finishes.
				if (Time.time - _lastShineTime > ShineDelay)
				{
					Shine();
					_lastShineTime = Time.time;
				}
			}
			else
			{
				_lastShineTime = Time.time;
			}
		}

		public void Shine()
		{
			if (ShineLine && !ShineLine.isPlaying)
				ShineLine.Play();
		}

		public void ShowField()
		{
			// IsFieldShown stays true during a hide tween, so a ShowField call made in that time
			// returns here.
			if (IsFieldShown || _showSequence != null)
			{
				return;
			}

			if (_hideSequence != null)
			{
				_hideSequence.Complete();
			}

			// The size is computed once at the start; screen or HUD changes during the tween do
			// not affect it.
			float fov = GetFieldSize();

			_showSequence = DOTween.Sequence();

			_showSequence.Append(transform
				.DOMove(ShowPos, Tween_ShowFieldDuration)
				.SetEase(Tween_ShowFieldMove)
			);

			// Join runs the size tween alongside the move, so both take Tween_ShowFieldDuration.
			_showSequence.Join(_cam
				.DOOrthoSize(fov, Tween_ShowFieldDuration)
				.SetEase(Tween_ShowFieldFOV)
			);

			_showSequence.OnComplete(() =>
			{
				IsFieldShown = true;
				_showSequence = null;

			});
		}

		public void HideField()
		{
			// IsFieldShown likewise stays false while a show tween runs, so HideField returns here
			// until that tween completes.
			if (!IsFieldShown || _hideSequence != null)
			{
				return;
			}
			if (_showSequence != null)
			{
				_showSequence.Complete();
			}

			_hideSequence = DOTween.Sequence();

			_hideSequence.Append(transform
				.DOMove(HidePos, Tween_HideFieldDuration)
				.SetEase(Tween_HideFieldMove)
			);

			_hideSequence.Join(_cam
				.DOOrthoSize(_defaultFOV, Tween_HideFieldDuration)
				.SetEase(Tween_HideFieldFOV)
			);

			_hideSequence.OnComplete(() =>
			{

				IsFieldShown = false;
				_hideSequence = null;
			});

		}

		/// <summary>
		/// Waits the full sequence duration even when ShowField found a show already under way;
		/// nothing is waited if the field was already shown.
		/// </summary>
		public IEnumerator ShowFieldRoutine()
		{
			ShowField();
			if (_showSequence != null)
				yield return new WaitForSeconds(_showSequence.Duration());
		}

		public IEnumerator HideFieldRoutine()
		{
			HideField();
			if (_hideSequence != null)
				yield return new WaitForSeconds(_hideSequence.Duration());
		}

		/// <summary>
		/// Manual steps are not limited to MinFOV..MaxFOV; a smaller orthographic size zooms in.
		/// </summary>
		public void CamZoomIn()
		{
			_cam.orthographicSize -= manualZoomFactor;
		}

		public void CamZoomOut()
		{
			_cam.orthographicSize += manualZoomFactor;
		}
	}
}
