using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pours its water, once opened, one drop at a time from its spout.
/// </summary>
public class Pipe : Item
{
    [SerializeField] private WaterDrop m_WaterPrefab;
    [SerializeField] private Transform m_Spout;
    [SerializeField] private float m_PourInterval = 0.05f;

    private static List<WaterDrop> s_Waters = new List<WaterDrop>();

    /// <summary>
    /// Drops still to pour.
    /// </summary>
    public int waterCounter;

    private bool m_IsOpened;

    public override void Deserialize(LevelItemData data)
    {
        base.Deserialize(data);
        waterCounter = data.water;
    }

    public void Open()
    {
        m_IsOpened = true;
        StartCoroutine(IEPour());
    }

    /// <summary>
    /// Hiding the level ends the pour; an opened pipe goes on pouring when the level shows again.
    /// </summary>
    private void OnEnable()
    {
        if (m_IsOpened && waterCounter > 0)
        {
            StartCoroutine(IEPour());
        }
    }

    private IEnumerator IEPour()
    {
        var water = MonoSingleton<CosmeticDatabase>.Instance.GetWater(PlayerData.Instance.usedWater);
        var sprite = water.LoadSprite();

        while (waterCounter > 0)
        {
            var drop = Instantiate(m_WaterPrefab, transform.parent);
            drop.transform.position = m_Spout.position;
            drop.GetComponent<SpriteRenderer>().sprite = sprite;
            s_Waters.Add(drop);
            waterCounter--;

            yield return new WaitForSeconds(m_PourInterval);
        }
    }

    public static void ClearWaters()
    {
        foreach (var drop in s_Waters)
        {
            if (drop != null)
            {
                Destroy(drop.gameObject);
            }
        }

        s_Waters.Clear();
    }
}
