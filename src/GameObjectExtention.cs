/*
 * Adds IsActive extension overloads to GameObject that call SetActive and read activeSelf.
 */
using UnityEngine;

public static class GameObjectExtention {
    public static void IsActive(this GameObject self, bool isactive) {
        self.SetActive(isactive);
    }

    public static bool IsActive(this GameObject self) {
        return self.activeSelf;
    }
}
