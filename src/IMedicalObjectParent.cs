using UnityEngine;

/// <summary>
/// Anything that can hold a MedicalObject and give the point it sits at.
/// </summary>
public interface IMedicalObjectParent
{
    void ClearMedicalObject();

    bool HasMedicalObject();

    void SetMedicalObject(MedicalObject medicalObject);

    Transform GetMedicalObjectFollowTransform();
}
