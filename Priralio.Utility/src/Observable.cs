/*
 * Wraps a value and raises ValueChanged with the new value when Set or the Value setter stores a
 * different one; equal values, checked with the default equality comparer, are ignored. Invoke
 * fires listeners with no change, and Dispose drops all listeners and resets the value to default.
 */
using System;
using System.Collections.Generic;

namespace Priralio.Utility
{
    [Serializable]
    public class Observable<T>
    {
        private T value;
        public event Action<T> ValueChanged;
        public T Value
        {
            get { return value; }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Lets an Observable&lt;int&gt; be used where an int is expected; converting a null
        /// observable throws a NullReferenceException.
        /// </summary>
        public static implicit operator T(Observable<T> observable)
        {
            return observable.value;
        }
        
        public Observable(T value, Action<T> onValueChanged = null)
        {
            this.value = value;

            if (onValueChanged != null)
                ValueChanged += onValueChanged;
        }

        public void Set(T value)
        {
            if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
            
            this.value = value;
            
            Invoke();
        }

        public void Invoke() => ValueChanged?.Invoke(value);

        public void AddListener(Action<T> handler) => ValueChanged += handler;
        public void RemoveListener(Action<T> handler) => ValueChanged -= handler;

        public void Dispose()
        {
            ValueChanged = null;
            value = default;
        }
    }
}
