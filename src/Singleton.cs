using UnityEngine;

/// <summary>
/// シーン内に一つだけ置く MonoBehaviour の取得口.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary> シーン内の T (破棄されていれば探し直す). </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }

    /// <summary> 自分が唯一のインスタンスなら true. 二つ目なら自分を破棄して false. </summary>
    protected bool CheckInstance()
    {
        if (Instance == null || Instance == this)
        {
            instance = this as T;
            return true;
        }
        Destroy(this);
        return false;
    }
}
