/*
 * Base class for game modes built on GStateManager. Awake creates a child "Level" object exposed
 * through levelTransform. The virtual hooks default to doing nothing, to the "thumbs_" prefix, to
 * Progress and to 0 stars.
 */
using System;
using UnityEngine;


public class Mode : GStateManager {
    
    Transform m_LevelTransform;
    public Transform levelTransform { get { return m_LevelTransform; } }
    
    /******************************* INTERFACE *********************************/
    
    public virtual string GetThumbnailPrefix() { return "thumbs_"; }
    /// <summary>
    /// By default a mode reports Progress on every update and never finishes by itself.
    /// </summary>
    public virtual eModeResult OnUpdate() { return eModeResult.Progress; }
    public virtual int GetStarReceived() { return 0; }
    
    /********************************* CALLBACK ********************************/
    
    protected virtual void Awake() {
        // A subclass that overrides Awake must call this base method, or levelTransform stays
        // null.
        m_LevelTransform = new GameObject("Level").transform;
        m_LevelTransform.SetParent(transform);
    }

    public virtual void OnInitialized() { }
    public virtual void OnSimulationStarted() { }
    public virtual void OnPreSimulationStarted() { }
    public virtual void Ready(bool isShowHint) { }
    public virtual void OnItemSpawned(Item item) { }
    public virtual void OnDeserialized() { }
    public virtual void OnCompleted() { }
    public virtual void ShowHint() { }
    public virtual void OnTearDown() { }
}
