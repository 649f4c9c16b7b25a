using UnityEngine;

/// <summary>
/// The menu scene's "FirebaseController" object. Signing in with Firebase is a service this project
/// does not rebuild, so only the character choice that LevelChanger reads is kept here.
/// </summary>
public class FirebaseController : MonoBehaviour
{
    public int characterSelected = 0; // 0 while no character is chosen
}
