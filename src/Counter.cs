using UnityEngine;

/// <summary>
/// A counter that holds at most one MedicalObject, placed at counterTopPoint. Setting another
/// object replaces the one it held.
/// </summary>
public class Counter : MonoBehaviour, IMedicalObjectParent
{
    [SerializeField] private Transform counterTopPoint;

    private MedicalObject medicalObject;

    public void ClearMedicalObject()
    {
        medicalObject = null;
    }

    public bool HasMedicalObject()
    {
        return medicalObject != null;
    }

    public void SetMedicalObject(MedicalObject medicalObject)
    {
        this.medicalObject = medicalObject;
    }

    public Transform GetMedicalObjectFollowTransform()
    {
        return counterTopPoint;
    }
}
