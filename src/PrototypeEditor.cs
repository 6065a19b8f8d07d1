/*
 * Inspector for Prototype that adds a "Retry" button calling OnButtonRetry on the inspected
 * object.
 */
using UnityEditor;
using UnityEngine;

[CustomEditor(typeof(Prototype))]
public class PrototypeEditor : Editor
{
    public override void OnInspectorGUI()
    {
        base.OnInspectorGUI();

        Prototype p = (Prototype) target;

        if (GUILayout.Button("Retry"))
        {
            p.OnButtonRetry();
        }
    }
}
