using UnityEngine;

/// <summary>
/// Walks the customer to destinationPoint and waits there. CustomerSpawner sets the counter as the
/// first destination and the endPoint when the order is done; OnCompletedOrderClicked starts the
/// walk again.
/// </summary>
public class CustomerMovement : MonoBehaviour
{
    public Transform destinationPoint;
    [SerializeField] private float speed = 5f;
    private bool isWalking = true;

    // Update is called once per frame
    void Update()
    {
        // With no destination the customer stands still.
        if (!isWalking || destinationPoint == null) return;

        transform.position = Vector3.MoveTowards(transform.position, destinationPoint.position, speed * Time.deltaTime);

        // Arrived: stop and wait until the order is completed.
        if (Vector3.Distance(transform.position, destinationPoint.position) < 0.01f)
        {
            isWalking = false;
        }
    }

    /// <summary>
    /// Walks on to the destination set by then, which is the spawner's endPoint once
    /// DeleteSpawnedCustomer has run.
    /// </summary>
    public void OnCompletedOrderClicked()
    {
        isWalking = true;
    }
}
