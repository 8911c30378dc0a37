using UnityEngine;

// Removes a dropped pawn once it has fallen out of sight
public class Kill : MonoBehaviour
{
	void Start()
	{
		// Destroys this GameObject five seconds after Start.
		Invoke("Die", 5f);
	}

	void Die()
	{
		Destroy(gameObject);
	}
}
