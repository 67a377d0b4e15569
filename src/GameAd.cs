/*
 * Derives from AdManager, adding a string field and a public MenuAd method.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class GameAd : AdManager
{
    string menu_inter;

    public void MenuAd()
    {
    }
}
