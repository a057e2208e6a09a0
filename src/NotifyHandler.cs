using UnityEngine;
using System.Collections.Generic;
using System;

namespace Saga
{
    /// <summary>
    /// Keeps a list of listeners and calls only those that implement a requested interface.
    /// </summary>
    public class NotifyHandler : IDisposable
    {
        /// <summary>
        /// Add/ Remove method　notifyListener 
        /// Notify 서버에서 등록될 인터페이스
        /// </summary>
        public interface INotifyListener
        {
        }

        private List<object> listeners;

        /// <summary>
        /// 생성자.
        /// </summary>
        public NotifyHandler() : base()
        {
            listeners = new List<object>();
        }

        /// <summary>
        /// 해제
        /// </summary>
        public void Dispose()
        {
            listeners.Clear();
            // After Dispose, Add, Remove and GetListenersCount throw on the null list, while
            // Notify returns without doing anything.
            listeners = null;
        }

        /// <summary>
        /// listener를 추가한다.
        /// </summary>
        public void AddListener(object _listener)
        {
            // The same object is never stored twice, so each listener is notified once.
            if(listeners.Contains(_listener)) {
                return;
            }

            listeners.Add(_listener);
        }

        /// <summary>
        /// listend를 제거한다.
        /// </summary>
        public void RemoveListener(object _listener)
        {
            if(listeners.Contains(_listener) == false) {
                return;
            }

            listeners.Remove(_listener);
        }

        public int GetListenersCount()
        {
            return listeners.Count;
        }

        /// <summary>
        /// 등록된 listener의 함수를 실행시킨다. wrapper 함수를 통해서 실행
        /// </summary>
        public void Notify<I>(SendNotify<I> _functor) where I : INotifyListener
        {
            if(listeners == null) {
                return;
            }

            // The matches are copied first, so listeners can be added or removed from inside the
            // callback without breaking the loop.
            List<object> searchList = listeners.FindAll((object _listener) =>
            {
                // 등록된 listener가 null인가?
                if(_listener == null)
                    return false;

				return (typeof(I).IsAssignableFrom(_listener.GetType()));
            });

            for(int i = 0;i < searchList.Count;++i) {
                _functor((I)searchList[i]);
            }
        }

    }
}
