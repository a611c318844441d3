/*
 * Base class whose Awake stores the latest instance of T in SharedInstance; a subclass that
 * overrides Awake must call the base version for this to happen.
 */
using UnityEngine;

namespace MIROVIA.Common.Unity
{
    public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T> {

        public static T SharedInstance;

        protected virtual void Awake()
        {
            SharedInstance = (T)this;
        }
    }
}
