/*
 * Ties a medical object to one parent holder at a time and makes it follow that holder's
 * transform.
 */
using UnityEngine;

public class MedicalObject : MonoBehaviour
{

    [SerializeField] private MedicalObjectSO medicalObjectSO;

    private IMedicalObjectParent medicalObjectParent;

    public MedicalObjectSO GetMedicalObjectSO()
    {
        return medicalObjectSO;
    }

    /// <summary>
    /// Releases the old holder first, then registers with the new one even if it already holds an
    /// object (that case is only logged), and snaps to its follow point at local zero.
    /// </summary>
    public void SetMedicalObjectParent(IMedicalObjectParent medicalObjectParent)
    {
        if(this.medicalObjectParent != null){
            this.medicalObjectParent.ClearMedicalObject();
        }
        this.medicalObjectParent = medicalObjectParent;

        if (medicalObjectParent.HasMedicalObject())
        {
            Debug.Log("Has Medical Object");
        }
        medicalObjectParent.SetMedicalObject(this);

        transform.parent = medicalObjectParent.GetMedicalObjectFollowTransform();
        transform.localPosition = Vector3.zero;
    }
    public IMedicalObjectParent GetMedicalObjectParent()
    {
        return medicalObjectParent;
    }
}
