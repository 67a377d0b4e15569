using UnityEngine;

namespace ZucksAdNetwork
{
    public class ZucksAdNetworkLog : MonoBehaviour
    {
        public static void Show ()
        {
            #if UNITY_ANDROID
            using (var logClass = new AndroidJavaClass ("net.zucks.util.ZucksLog")) {
                logClass.CallStatic ("show");
            }
            #elif UNITY_IOS
            // native
            #endif
        }

        public static void Hide ()
        {
            #if UNITY_ANDROID
            using (var logClass = new AndroidJavaClass ("net.zucks.util.ZucksLog")) {
                logClass.CallStatic ("hide");
            }
            #elif UNITY_IOS
            // native
            #endif
        }
    }
}
