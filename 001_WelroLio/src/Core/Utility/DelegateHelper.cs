namespace WelroLio.Core.Utility
{
    using System;
    using WelroLio.Core.Config;

    [InjectedSingleton]
    public class DelegateHelper : IDelegateHelper
    {
        private readonly ILogger _logger;

        public DelegateHelper(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// These Invoke overloads treat a null delegate as a no-op. Func overloads return
        /// default(TResult) instead.
        /// </summary>
        public void Invoke(Action del)
        {
            if (del != null)
            {
                del();
            }
        }

        public void Invoke<T>(Action<T> del, T param)
        {
            if (del != null)
            {
                del(param);
            }
        }

        public void Invoke<T1, T2>(Action<T1, T2> del, T1 param1, T2 param2)
        {
            if (del != null)
            {
                del(param1, param2);
            }
        }
        
        public void Invoke<T1, T2, T3>(Action<T1, T2, T3> del, T1 param1, T2 param2, T3 param3)
        {
            if (del != null)
            {
                del(param1, param2, param3);
            }
        }
        
        public TResult Invoke<T1, T2, TResult>(Func<T1, T2, TResult> del, T1 param1, T2 param2)
        {
            if (del != null)
            {
                var result = del(param1, param2);
                return result;
            }
            return default (TResult);
        }
        
        /// <summary>
        /// Each handler in the multicast list is started separately on a thread-pool thread.
        /// Because of this, all handlers run, not only the last.
        /// </summary>
        public void BeginInvoke(Action del)
        {
            if (del == null)
            {
                return;
            }

            // ends the async call
            var callback = new AsyncCallback(ar =>
                {
                    var action = (Action) ar.AsyncState;
                    try
                    {
                        // EndInvoke must be called for every BeginInvoke. It also rethrows any
                        // exception from the handler.
                        action.EndInvoke(ar);
                    }
                    catch (Exception ex)
                    {
                        _logger.ErrorFormat("Error ending invocation of delegate:{0}{1}",
                            Environment.NewLine, ex);
                    }
                });

            // jump through a few hoops to call BeginInvoke on each action pointer
            // defeats the normal behavior that just performs the last callback
            // and throws away the return value from the earlier additions
            foreach (var thisHandler in del.GetInvocationList())
            {
                var thisAction = (Action) thisHandler;
                // The handler itself is passed as AsyncState so the callback can call EndInvoke on
                // the same delegate.
                thisAction.BeginInvoke(callback, thisAction);
            }
        }

        public void BeginInvoke<T>(Action<T> del, T param)
        {
            if (del == null)
            {
                return;
            }

            // ends the async call
            var callback = new AsyncCallback(ar =>
                {
                    var action = (Action<T>) ar.AsyncState;
                    try
                    {
                        action.EndInvoke(ar);
                    }
                    catch (Exception ex)
                    {
                        _logger.ErrorFormat("Error ending invocation of delegate:{0}{1}",
                            Environment.NewLine, ex);
                    }
                });

            // jump through a few hoops to call BeginInvoke on each action pointer
            // defeats the normal behavior that just performs the last callback
            // and throws away the return value from the earlier additions
            foreach (var thisHandler in del.GetInvocationList())
            {
                var thisAction = (Action<T>) thisHandler;
                thisAction.BeginInvoke(param, callback, thisAction);
            }
        }

        public void BeginInvoke<T1, T2>(Action<T1, T2> del, T1 param1, T2 param2)
        {
            if (del == null)
            {
                return;
            }

            // ends the async call
            var callback = new AsyncCallback(ar =>
                {
                    var action = (Action<T1, T2>) ar.AsyncState;
                    try
                    {
                        action.EndInvoke(ar);
                    }
                    catch (Exception ex)
                    {
                        _logger.ErrorFormat("Error ending invocation of delegate:{0}{1}",
                            Environment.NewLine, ex);
                    }
                });

            // jump through a few hoops to call BeginInvoke on each action pointer
            // defeats the normal behavior that just performs the last callback
            // and throws away the return value from the earlier additions
            foreach (var thisHandler in del.GetInvocationList())
            {
                var thisAction = (Action<T1, T2>) thisHandler;
                thisAction.BeginInvoke(param1, param2, callback, thisAction);
            }
        }

        public void BeginInvoke<T1, T2, T3>(Action<T1, T2, T3> del, T1 param1, T2 param2, T3 param3)
        {
            if (del == null)
            {
                return;
            }

            // ends the async call
            var callback = new AsyncCallback(ar =>
            {
                var action = (Action<T1, T2, T3>)ar.AsyncState;
                try
                {
                    action.EndInvoke(ar);
                }
                catch (Exception ex)
                {
                    _logger.ErrorFormat("Error ending invocation of delegate:{0}{1}",
                        Environment.NewLine, ex);
                }
            });

            // jump through a few hoops to call BeginInvoke on each action pointer
            // defeats the normal behavior that just performs the last callback
            // and throws away the return value from the earlier additions
            foreach (var thisHandler in del.GetInvocationList())
            {
                var thisAction = (Action<T1, T2, T3>)thisHandler;
                thisAction.BeginInvoke(param1, param2, param3, callback, thisAction);
            }
        }

        public void BeginInvoke<T1, T2, T3, T4>(Action<T1, T2, T3, T4> del, T1 param1, T2 param2, T3 param3, T4 param4)
        {
            if (del == null)
            {
                return;
            }

            // ends the async call
            var callback = new AsyncCallback(ar =>
            {
                var action = (Action<T1, T2, T3, T4>)ar.AsyncState;
                try
                {
                    action.EndInvoke(ar);
                }
                catch (Exception ex)
                {
                    _logger.ErrorFormat("Error ending invocation of delegate:{0}{1}",
                        Environment.NewLine, ex);
                }
            });

            // jump through a few hoops to call BeginInvoke on each action pointer
            // defeats the normal behavior that just performs the last callback
            // and throws away the return value from the earlier additions
            foreach (var thisHandler in del.GetInvocationList())
            {
                var thisAction = (Action<T1, T2, T3, T4>)thisHandler;
                thisAction.BeginInvoke(param1, param2, param3, param4, callback, thisAction);
            }
        }
        
        /// <summary>
        /// Late-bound call. Exceptions from the target arrive wrapped in TargetInvocationException.
        /// </summary>
        public void Invoke(Delegate del, params object[] args)
        {
            if (del != null)
            {
                del.DynamicInvoke(args);
            }
        }
    }
}
