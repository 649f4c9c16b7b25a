/*
 * Asset data describing one medical object: prefab, sprite and name.
 */
using UnityEngine;

[CreateAssetMenu]
public class MedicalObjectSO : ScriptableObject
{

    public Transform prefab;
    public Sprite sprite;
    public string objectName;
}
