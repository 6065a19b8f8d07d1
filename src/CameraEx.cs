/*
 * Sizes the attached orthographic camera so a viewSize rectangle, in world units, fits on screen.
 * It recomputes in edit and play mode on enable, on inspector changes and on gizmo drawing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraEx : MonoSingleton<CameraEx>
{
    public Vector2 viewSize = new Vector2(10, 10);
    private Camera m_TargetCamera;
	public Camera targetCamera { get { return m_TargetCamera; } }

    void OnEnable()
    {
        Apply();
    }
    
    void OnValidate()
    {
        Apply();
    }

    void OnDrawGizmos()
    {
        Apply();

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position, new Vector3(viewSize.x, viewSize.y, 0.1f));
    }

    private void Apply()
    {
        if (gameObject.scene.rootCount == 0)
        {
            return;
        }

        if (m_TargetCamera == null)
        {
            m_TargetCamera = GetComponent<Camera>();
        }

        if (m_TargetCamera == null)
        {
            return;
        }

        float ratio = m_TargetCamera.aspect;
        float viewRatio = viewSize.x / viewSize.y;

        if (ratio < viewRatio)
        {
            // The screen is narrower than viewSize, so the width is fitted. This equals viewSize.x
            // / aspect / 2: a 10x10 view at aspect 0.5 gives 10.
            m_TargetCamera.orthographicSize = viewSize.y * viewRatio * (1 / m_TargetCamera.aspect) * 0.5f;
        }
        else
        {
            // Here ratio equals aspect, so this reduces to viewSize.y / 2, for example 5 for a
            // 10-unit-high view.
            m_TargetCamera.orthographicSize = viewSize.y * ratio * (1 / m_TargetCamera.aspect) * 0.5f;
        }
    }
}
