/*
 * Spawns one randomly chosen customer at a time after a random delay and gives it the destination
 * point to walk to. DeleteSpawnedCustomer sends that customer to the end point and destroys it
 * five seconds later. The hasSpawned flag blocks new spawns until that delayed destroy runs, and
 * the destroy then rolls a fresh delay, so customers never overlap.
 */
using System.Collections;
using UnityEngine;

public class CustomerSpawner : MonoBehaviour
{
    [SerializeField] private GameObject[] customerPrefabs;
    [SerializeField] private Transform destinationPoint;
    [SerializeField] private float minimumSpawnTime;
    [SerializeField] private float maximumSpawnTime;
    [SerializeField] private float timeUntilSpawn;
    [SerializeField] private Transform endPoint;
    private bool hasSpawned = false;

    private GameObject currentCustomerInstance; // Track the current customer instance

    private void Awake()
    {
        SetTimeUntilSpawn();
    }

    private void Update()
    {
        // While a customer exists the timer is frozen, so the countdown only runs between
        // customers.
        if (hasSpawned) return; // Prevent spawning if a customer is already spawned

        timeUntilSpawn -= Time.deltaTime;

        if (timeUntilSpawn <= 0)
        {
            // The integer Range excludes its upper bound, so any prefab index from 0 to Length
            // minus 1 can be chosen.
            int randomIndex = Random.Range(0, customerPrefabs.Length);
            GameObject selectedPrefab = customerPrefabs[randomIndex];

            // Instantiate the selected customer prefab
            currentCustomerInstance = Instantiate(selectedPrefab, transform.position + new Vector3(0, 0, 0), Quaternion.identity);
            currentCustomerInstance.transform.localScale = new Vector3(8.5f, 8.5f, 8.5f);

            // Assign destination point to CustomerMovement if applicable
            CustomerMovement customerMovement = currentCustomerInstance.GetComponent<CustomerMovement>();
            if (customerMovement != null && destinationPoint != null)
            {
                customerMovement.destinationPoint = destinationPoint;
            }

            hasSpawned = true;
        }
    }

    private void SetTimeUntilSpawn()
    {
        // Float Range includes both ends, e.g. 3 and 8 gives a delay anywhere from 3 to 8 seconds.
        timeUntilSpawn = Random.Range(minimumSpawnTime, maximumSpawnTime);
    }

    public void DeleteSpawnedCustomer()
    {
        if (currentCustomerInstance != null)
        {
            // Set the customer's destination to the endpoint
            CustomerMovement customerMovement = currentCustomerInstance.GetComponent<CustomerMovement>();
            if (customerMovement != null && endPoint != null)
            {
                customerMovement.destinationPoint = endPoint;
            }

            // The instance itself is passed, so the coroutine destroys this customer even though
            // the field is read again later.
            StartCoroutine(DestroyCustomerAfterDelay(currentCustomerInstance, 5f));
        }
    }

    private IEnumerator DestroyCustomerAfterDelay(GameObject customer, float delay)
    {
        yield return new WaitForSeconds(delay);

        // The spawn state is reset only if the customer still exists when the delay ends.
        if (customer != null)
        {
            Destroy(customer);
            currentCustomerInstance = null;

            hasSpawned = false;

            SetTimeUntilSpawn();
        }
    }
}
