// Stand-in of the Unity engine: Java bridge classes, which only an Android player has.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected static NotSupportedException NoAndroid() => new NotSupportedException("AndroidJavaObject needs an Android player.");
        public T Call<T>(string methodName, params object[] args) => throw NoAndroid();
        public T Get<T>(string fieldName) => throw NoAndroid();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => throw NoAndroid();
        public T GetStatic<T>(string fieldName) => throw NoAndroid();
    }
}
