using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player presses, drags and releases to draw one line in the pencil's ink colour. The line is a
/// LineRenderer with a static EdgeCollider2D on the same points; its length is the ink used, up to
/// the level's ink.
/// </summary>
public class DrawController : MonoSingleton<DrawController>
{
    public enum DrawMode
    {
        Normal,
        /// <summary>No line is drawn.</summary>
        InvalidOnly
    }

    /// <summary>
    /// Ink spent per world unit of line: a level with 100 ink draws 10 units.
    /// </summary>
    public const float INK_PER_UNIT = 10;
    private const float MIN_SEGMENT = 0.1f;

    private DrawMode m_DrawMode;
    private float m_InkUsed;
    private bool m_IsTutorial;
    private bool m_IsDrawing;
    private bool m_HasDrawn;
    private List<Vector2> m_Points = new List<Vector2>();
    private EdgeCollider2D m_Line;
    private LineRenderer m_LineRenderer;
    private GameObject m_Hint;

    public float InkUsed { get { return m_InkUsed; } }
    public bool isTutorial { get { return m_IsTutorial; } }

    /// <summary>
    /// Called as a level starts: nothing drawn, no ink used, drawing allowed.
    /// </summary>
    public void ResetState()
    {
        m_IsDrawing = false;
        m_DrawMode = DrawMode.Normal;
        m_InkUsed = 0;
        m_IsTutorial = false;
        m_HasDrawn = false;
    }

    public void SetDrawMode(DrawMode mode)
    {
        m_DrawMode = mode;
    }

    public void ShowTutorial()
    {
        m_IsTutorial = true;
    }

    private void Update()
    {
        var game = MonoSingleton<GameController>.Instance;
        if (m_DrawMode == DrawMode.InvalidOnly || game.mode == null || !game.mode.levelTransform.gameObject.activeInHierarchy)
        {
            return;
        }

        if (m_IsDrawing)
        {
            if (Input.GetMouseButton(0))
            {
                Extend(MouseWorldPosition());
            }
            else
            {
                m_IsDrawing = false;
                m_HasDrawn = true;
                game.StartSimulation();
            }
        }
        else if (!m_HasDrawn && !game.isSimulated && !game.isFinished && Input.GetMouseButtonDown(0))
        {
            BeginLine(game.mode, MouseWorldPosition());
        }
    }

    private Vector2 MouseWorldPosition()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition).ToVector2();
    }

    private void BeginLine(Mode mode, Vector2 point)
    {
        var pencil = MonoSingleton<CosmeticDatabase>.Instance.GetPencil(PlayerData.Instance.usedPencil);
        var line = new GameObject("Line");
        line.transform.SetParent(mode.levelTransform, false);
        m_LineRenderer = line.AddComponent<LineRenderer>();
        m_LineRenderer.startColor = m_LineRenderer.endColor = pencil.inkColor;
        m_Line = line.AddComponent<EdgeCollider2D>();

        m_Points.Clear();
        m_Points.Add(point);
        m_Points.Add(point);
        m_Line.points = m_Points.ToArray();
        SetPositions(m_LineRenderer, m_Points);
        m_IsDrawing = true;

        mode.OnPreSimulationStarted();
    }

    /// <summary>
    /// Adds the point the pointer reached; once the ink runs out the line stops where it ran out.
    /// </summary>
    private void Extend(Vector2 point)
    {
        var last = m_Points[m_Points.Count - 1];
        var distance = Vector2.Distance(last, point);
        var inkLeft = MonoSingleton<LevelController>.Instance.metadata.data.ink - m_InkUsed;
        if (distance < MIN_SEGMENT || inkLeft <= 0)
        {
            return;
        }

        var length = Mathf.Min(distance, inkLeft / INK_PER_UNIT);
        m_Points.Add(last + (point - last).normalized * length);
        m_InkUsed += length * INK_PER_UNIT;
        m_Line.points = m_Points.ToArray();
        SetPositions(m_LineRenderer, m_Points);
    }

    /// <summary>
    /// Removes the lines and the hint; the ink used stays until the next level starts.
    /// </summary>
    public void ClearLines()
    {
        if (m_Line != null)
        {
            Destroy(m_Line.gameObject);
        }

        if (m_Hint != null)
        {
            Destroy(m_Hint);
        }

        m_Line = null;
        m_LineRenderer = null;
        m_Hint = null;
        m_IsDrawing = false;
    }

    /// <summary>
    /// Draws the level's hint path as a faint line, a guide with no collider.
    /// </summary>
    public void Hint()
    {
        var path = MonoSingleton<LevelController>.Instance.metadata.data.hint;
        var mode = MonoSingleton<GameController>.Instance.mode;
        if (path == null || path.Length == 0 || mode == null)
        {
            return;
        }

        if (m_Hint != null)
        {
            Destroy(m_Hint);
        }

        m_Hint = new GameObject("Hint");
        m_Hint.transform.SetParent(mode.levelTransform, false);
        var hint = m_Hint.AddComponent<LineRenderer>();
        hint.startColor = hint.endColor = new Color(1, 1, 1, 0.5f);
        SetPositions(hint, path);
    }

    private static void SetPositions(LineRenderer line, IList<Vector2> points)
    {
        line.positionCount = points.Count;
        for (var i = 0; i < points.Count; i++)
        {
            line.SetPosition(i, points[i].ToVector3());
        }
    }
}
