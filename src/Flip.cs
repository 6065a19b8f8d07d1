/*
 * Runs the flip mode: the player drags upward to launch a glass, which spins in the air and scores
 * when it lands upright. OnItemSpawned attaches collision and stop listeners and a lid to the
 * glass. OnUpdate accepts a drag only while the glass is at rest and accumulates spin while it is
 * excited. Glass_onCollided turns that spin into score and coins, or on a bad landing knocks the
 * lid off and plays the death animation. Score carries across a revive through the static
 * s_ReviveScore, which OnRevive writes and Ready consumes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Flip : Mode
{
    [System.Serializable]
    public class ScoreEvent : UnityEvent<int>
    {
    }

    /// <summary>
    /// Landings tilted less than this many degrees from upright count as upright.
    /// </summary>
    private const float SNAP_ANGLE = 50;

    /// <summary>
    /// Static so the value is kept across mode instances; Ready reads it once and resets it to 0.
    /// </summary>
    public static int s_ReviveScore;

    [SerializeField] private ScoreEvent m_OnScoreChanged;
    [SerializeField] private ScoreEvent m_OnBestScoreChanged;

    [SerializeField] private UnityEvent m_OnEngagement;
    [SerializeField] private UnityEvent m_OnLose;

    private int m_Score;
    private int m_BestScore;

    private float m_Rotation;
    private float m_LastRotation;

    /// <summary>
    /// m_Rotation is the total spin in degrees since the last jump and feeds scoring;
    /// m_RotationCheck is the same spin wrapped every 360 degrees to trigger particles.
    /// </summary>
    private float m_RotationCheck;
    private float m_LastJump;

    private bool m_IsLosing;

    private bool m_IsNotFirstSnap;

    private Vector3 m_StartPosition;
    private Vector3 m_StartMousePosition;
    private Glass m_Glass;


    private LidStatic lid;

    private float m_OldMaxTranslationSpeed;

    public override void OnItemSpawned(Item item)
    {
        if (item is Glass)
        {
            m_StartPosition = item.transform.position;
            m_Glass = item as Glass;
            m_Glass.gameObject.AddComponent<FlipGlass>().onCollided.AddListener(Glass_onCollided);
            m_Glass.gameObject.AddComponent<FlipGlass>().onStick.AddListener(Glass_onCollided);
            m_Glass.GetComponent<Rigidbody2DStopper>().onDisabled.AddListener(Glass_onDisabled);
            m_Glass.GetComponent<SleepStart>().Simulate();
            m_Glass.SetupInFlipMode();

            lid = Instantiate(Resources.Load<LidStatic>("Items/LidStatic"));
            lid.transform.SetParent(m_Glass.transform);
            // Places the lid just above the glass origin in local space; the glass's own hat is
            // turned off, and the equipped glass's hat sprite, if any, is drawn on the lid
            // instead.
            lid.transform.localPosition = new Vector3(0, 0.86f);
            m_Glass.hat.enabled = false;
            var hat = MonoSingleton<CosmeticDatabase>.Instance.GetGlass(PlayerData.Instance.usedGlass).LoadHat();
            if (hat != null) lid.GetComponent<SpriteRenderer>().sprite = hat;
        }
    }

    public override void OnInitialized()
    {
        MonoSingleton<DrawController>.Instance.SetDrawMode(DrawController.DrawMode.InvalidOnly);

        // The previous limit is kept so OnTearDown can restore it, while this mode caps per-step
        // movement at 5.
        m_OldMaxTranslationSpeed = Physics2D.maxTranslationSpeed;
        Physics2D.maxTranslationSpeed = 5;
    }

    public override void Ready(bool isShowHint)
    {
        // The value is read and then cleared, so a revived score is applied once; force makes the
        // score event fire even when the value is 0.
        var score = s_ReviveScore;
        s_ReviveScore = 0;
        m_BestScore = PlayerData.Instance.bestScore;
        m_OnBestScoreChanged.Invoke(m_BestScore);
        SetScore(score, true);
        MonoSingleton<GameController>.Instance.StartSimulation();
    }

    public override eModeResult OnUpdate()
    {
        if (MonoSingleton<GameController>.Instance.isRetrying || m_IsLosing) return eModeResult.Progress;


        // Input is read only while the glass is almost still, with speed and angular speed both at
        // most 0.1.
        if (m_Glass.body.velocity.magnitude <= 0.1 && Mathf.Abs(m_Glass.body.angularVelocity) <= 0.1)
        {
            MonoSingleton<DrawController>.Instance.SetDrawMode(DrawController.DrawMode.InvalidOnly);
            if (Input.GetMouseButtonDown(0))
            {
                m_StartMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition).ToVector2().ToVector3();
                m_OnEngagement.Invoke();
            }

            if (Input.GetMouseButtonUp(0))
            {
                var currentMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition).ToVector2().ToVector3();
                var force = currentMousePosition - m_StartMousePosition;

                // Only upward drags launch. Pressing at (0,0) and releasing at (1,2) gives an
                // impulse of (2.5,5), and because the release is to the right, a torque of -4.
                if (force.y > 0)
                {
                    m_Rotation = 0;
                    m_RotationCheck = 0;
                    m_LastJump = Time.time;
                    m_Glass.ForceExcited();
                    m_Glass.body.AddForce(force * 2.5f, ForceMode2D.Impulse);

                    if (currentMousePosition.x > m_StartMousePosition.x)
                        m_Glass.body.AddTorque(-4, ForceMode2D.Impulse);
                    else
                        m_Glass.body.AddTorque(4, ForceMode2D.Impulse);

                    m_Glass.OnStartDrawing();
                }
            }

            // A resting glass tilted more than 60 degrees from upright loses the round.
            if (Mathf.Abs(Mathf.DeltaAngle(0, m_Glass.transform.eulerAngles.z)) > 60) Lose();
        }

        if (m_Glass.IsExcited)
        {
            var delta = Mathf.Abs(Mathf.DeltaAngle(m_LastRotation, m_Glass.body.rotation));

            m_Rotation += delta;
            m_RotationCheck += delta;

            if (m_RotationCheck >= 360)
            {
                m_RotationCheck -= 360;
                m_Glass.SpawnParticles();
            }

            m_LastRotation = m_Glass.body.rotation;
        }

        return eModeResult.Progress;
    }

    public override void OnTearDown()
    {
        Physics2D.maxTranslationSpeed = m_OldMaxTranslationSpeed;
    }

    private void Glass_onDisabled()
    {
        Lose();
    }

    private void Glass_onCollided()
    {
        // Contacts within 0.5 s of a jump are ignored, so contact during the launch itself is not
        // treated as a landing.
        if (Time.time - m_LastJump < 0.5f) return;

        if (Mathf.Abs(Mathf.DeltaAngle(0, m_Glass.transform.eulerAngles.z)) < SNAP_ANGLE)
        {
            // The first upright collision only sets the flag below and earns nothing.
            if (m_IsNotFirstSnap)
            {
                if (m_Glass.IsExcited)
                {
                    // Spin beyond the first 100 degrees earns one extra point per full 360: 370
                    // degrees gives 1, 500 gives 2, and 80 gives 0. Coins are twice the points.
                    var amount = 1 + Mathf.FloorToInt((m_Rotation - 100) / 360);
                    AddScore(amount);

                    ReceiveJumpSuccessReward(2 * amount);
                    StartCoroutine(SnapCoroutine());
                }

                m_Rotation = 0;
                m_RotationCheck = 0;
            }

            m_IsNotFirstSnap = true;
        }
        else
        {
            // On a bad landing the lid gets a light body of its own and is re-parented to the
            // level, so it moves separately from the glass.
            var rigidbody = lid.gameObject.GetComponent<Rigidbody2D>();
            if (rigidbody == null) rigidbody = lid.gameObject.AddComponent<Rigidbody2D>();
            rigidbody.mass = 0.1f;
            lid.transform.SetParent(levelTransform);

            m_Glass.ResetState();
            m_Glass.PlayAnimDie();
        }
    }

    private void Lose()
    {
        // m_IsLosing lets this act once, and it also stops OnUpdate from reading input.
        if (MonoSingleton<GameController>.Instance.isRetrying || MonoSingleton<GameController>.Instance.isCompleted ||
            m_IsLosing) return;
        m_IsLosing = true;
        m_OnLose.Invoke();
    }

    private IEnumerator SnapCoroutine()
    {
        m_Glass.ForceSmile();

        var time = Time.time;
        while (Time.time - time < 0.1f)
        {
            // For 0.1 s of physics steps the glass is held upright with no velocity at its spawn
            // height, keeping its current x.
            m_Glass.body.velocity = Vector3.zero;
            m_Glass.body.angularVelocity = 0;
            m_Glass.body.MoveRotation(0);
            m_Glass.body.MovePosition(new Vector2(m_Glass.body.position.x, m_StartPosition.y));
            yield return new WaitForFixedUpdate();
        }
    }

    private void AddScore(int amount)
    {
        SetScore(m_Score + amount);
    }

    private void SetScore(int score, bool force = false)
    {
        if (force || m_Score != score)
        {
            m_Score = score;
            m_OnScoreChanged.Invoke(score);
        }

        if (m_BestScore < score)
        {
            m_BestScore = score;
            m_OnBestScoreChanged.Invoke(score);
        }
    }

    private void ReceiveJumpSuccessReward(int amount)
    {
        PlayerData.Instance.coins += amount;
        if (PanelCoins.Instance != null)
            MonoSingleton<CurrencyEffector>.Instance.SpawnCoins(amount,
                Camera.main.WorldToScreenPoint(m_Glass.transform.position), PanelCoins.Instance);
    }

    public void OnRevive()
    {
        s_ReviveScore = m_Score;
    }
}
