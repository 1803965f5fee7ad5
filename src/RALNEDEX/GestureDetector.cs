/*
 * Turns primary mouse button input and two-finger touches into swipe, move and pinch events,
 * optionally only inside a UI overlay. Each Update first rejects input outside the overlay. It
 * then starts a press on button down and reports a swipe on release. While pressed, it raises
 * onZoom for two touches, or else onMove with the pointer's frame delta. Instance exposes the last
 * enabled detector.
 */
using UnityEngine;

namespace RALNEDEX
{
    public class GestureDetector : MonoBehaviour
    {
        public delegate void SwipeDelegate(Vector2 swipeVector);
        public delegate void MoveDelegate(Vector2 swipeVector);
        public delegate void ZoomDelegate(float zoomDelta);


        public event SwipeDelegate onSwipe;
        public event MoveDelegate onMove;
        public event ZoomDelegate onZoom;

        public RectTransform touchOverlay;


        /// <summary>
        /// Set on enable and cleared when any instance is disabled, so it can be null while another
        /// detector is still enabled.
        /// </summary>
        private static GestureDetector instance;
        private Vector3 prevTouchPosition;
        private Vector3 pressPosition;
        private bool isPressed = false;
        private Canvas canvas;

        public static GestureDetector Instance
        {
            get
            {
                return instance;
            }
        }

        private void Awake()
        {
            canvas = GetComponentInParent<Canvas>();
            // Without a parent Canvas, the overlay bounds check in Update is skipped entirely.
            if (canvas == null && touchOverlay != null)
            {
                Debug.Log("GestureDetector have to be a child of Canvas for access to extended touch functionality.");
            }
        }

        void Update()
        {
            if (touchOverlay != null && canvas != null)
            {
                Vector3 pos = touchOverlay.position;
                Rect rect = touchOverlay.rect;
                Vector3 touch = Input.mousePosition;
                // Treats the overlay's position as its top-left corner and scales its size by the
                // canvas scale factor. E.g. position (0,1080) with size 1920 by 540 at scale 1
                // accepts x from 0 to 1920 and y from 540 to 1080. Leaving that area ends the
                // press.
                if (touch.x < pos.x || touch.x > pos.x + rect.width * canvas.scaleFactor || touch.y > pos.y || touch.y < pos.y - rect.height * canvas.scaleFactor)
                {
                    isPressed = false;
                    return;
                }
            }

            if (Input.GetMouseButtonDown(0) && !isPressed)
            {
                isPressed = true;
                prevTouchPosition = Input.mousePosition;
                pressPosition = Input.mousePosition;
            }

            // A swipe is reported on every release inside the overlay, even if no press started
            // there, so the vector can be measured from a stale position. It runs from the press
            // to the release.
            if (Input.GetMouseButtonUp(0))
            {
                if (onSwipe != null)
                {
                    onSwipe(Input.mousePosition - pressPosition);
                }
                isPressed = false;
            }

            if (!isPressed) return;

            if (Input.touchCount == 2 && onZoom != null)
            {
                Touch t0 = Input.GetTouch(0);
                Touch t1 = Input.GetTouch(1);

                Vector2 t0Prev = t0.position - t0.deltaPosition;
                Vector2 t1Prev = t1.position - t1.deltaPosition;

                float prevMagnitude = (t0Prev - t1Prev).magnitude;
                float currentMagnitude = (t0.position - t1.position).magnitude;
                // Positive when the fingers move together; e.g. 200 px apart last frame and 180
                // now gives 20.
                float changeInMagnitude = prevMagnitude - currentMagnitude;

                onZoom(changeInMagnitude);
            }
            else
          if (onMove != null)
            {
                onMove(Input.mousePosition - prevTouchPosition);
            }
            // Updated on every pressed frame, so each onMove carries only that frame's movement.
            prevTouchPosition = Input.mousePosition;
        }

        void OnEnable()
        {
            instance = this;
        }

        private void OnDisable()
        {
            instance = null;
        }
    }
}
