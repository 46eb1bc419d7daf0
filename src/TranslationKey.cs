/*
 * Holds the lookup key TranslateAll uses for this object's label; case is ignored.
 */
using UnityEngine;

public class TranslationKey : MonoBehaviour
{
    public string key;
}
