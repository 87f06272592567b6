/*
 * Wraps the WPF MessageBox so that every overload taking an owner can also be called with a null
 * window. Overloads without an owner pass their arguments through unchanged. Overloads with an
 * owner hand two delegates to ifWindowIsNull, which checks the window and has conditionInvoker run
 * just one of them: the ownerless call when the window is null, and the owned call otherwise. Each
 * overload returns the result of the box it shows, and no state is kept between calls.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;

namespace AlvaFen.Forms
{
    /// <summary>
    /// The MessageBox alias above binds every unqualified MessageBox to the WPF class, because
    /// System.Windows.Forms, imported here for MethodInvoker, has its own MessageBox.
    /// </summary>
    public class MessageBoxEx
    {
        /// <summary>
        /// Ownerless overloads such as this one pass straight through to MessageBox.Show with the
        /// same arguments and return the same result.
        /// </summary>
        public static System.Windows.MessageBoxResult Show(string messageBoxText)
        {
            return MessageBox.Show(messageBoxText);
        }
        public static System.Windows.MessageBoxResult Show(string messageBoxText, string caption)
        {
            return MessageBox.Show(messageBoxText, caption);
        }
        /// <summary>
        /// Example: Show(null, "Saved") runs the first delegate, MessageBox.Show("Saved"); with a
        /// real window it runs the second, so that window owns the box.
        /// </summary>
        public static System.Windows.MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return ifWindowIsNull(owner,
                delegate()
                {
                    return MessageBox.Show(messageBoxText);
                },
                delegate()
                {
                    return MessageBox.Show(owner, messageBoxText);
                });
        }
        public static System.Windows.MessageBoxResult Show(string messageBoxText, string caption, System.Windows.MessageBoxButton button)
        {
            return MessageBox.Show(messageBoxText, caption, button);
        }
        public static System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return ifWindowIsNull(owner,
                delegate()
                {
                    return MessageBox.Show(messageBoxText, caption);
                },
                delegate()
                {
                    return MessageBox.Show(owner, messageBoxText, caption);
                }
                );
        }
        public static System.Windows.MessageBoxResult Show(string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon);
        }
        public static System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, System.Windows.MessageBoxButton button)
        {
            return ifWindowIsNull(owner,
                delegate()
                {
                    return MessageBox.Show(messageBoxText, caption, button);
                },
                delegate()
                {
                    return MessageBox.Show(owner, messageBoxText, caption, button);
                }
                );
        }
        public static System.Windows.MessageBoxResult Show(string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, System.Windows.MessageBoxResult defaultResult)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon, defaultResult);
        }
        public static System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon)
        {
            return ifWindowIsNull(owner,
                delegate()
                {
                    return MessageBox.Show(messageBoxText, caption, button, icon);
                },
                delegate()
                {
                    return MessageBox.Show(owner, messageBoxText, caption, button, icon);
                }
                );
        }
        public static System.Windows.MessageBoxResult Show(string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, System.Windows.MessageBoxResult defaultResult, System.Windows.MessageBoxOptions options)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon, defaultResult, options);
        }
        public static System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, System.Windows.MessageBoxResult defaultResult)
        {
            return ifWindowIsNull(owner,
                delegate()
                {
                    return MessageBox.Show(messageBoxText, caption, button, icon, defaultResult);
                },
                delegate()
                {
                    return MessageBox.Show(owner, messageBoxText, caption, button, icon, defaultResult);
                }
                );
        }
        /// <summary>
        /// This is the widest owner overload; like the others, it forwards all remaining arguments
        /// untouched to whichever MessageBox.Show branch is chosen.
        /// </summary>
        public static System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, System.Windows.MessageBoxResult defaultResult, System.Windows.MessageBoxOptions options)
        {
            return ifWindowIsNull(owner,
                delegate()
                {
                    return MessageBox.Show(messageBoxText, caption, button, icon, defaultResult, options);
                },
                delegate()
                {
                    return MessageBox.Show(owner, messageBoxText, caption, button, icon, defaultResult, options);
                }
                );
        }
        /// <summary>
        /// Evaluates condition once, then invokes only the chosen delegate, so the other branch's
        /// MessageBox.Show never runs; the chosen delegate's return value is passed straight back.
        /// </summary>
        private static T conditionInvoker<T>(Func<bool> condition, Func<T> methodIfTrue, Func<T> methodIfFalse)
        {
            var methoIfChoisen = condition.Invoke() ? methodIfTrue : methodIfFalse;
            return methoIfChoisen.Invoke();
        }
        /// <summary>
        /// The null test is passed as a delegate because conditionInvoker takes a Func&lt;bool&gt;;
        /// it checks only the reference, so a window that has been closed but is still referenced
        /// counts as non-null and takes the owned branch.
        /// </summary>
        private static System.Windows.MessageBoxResult ifWindowIsNull(System.Windows.Window windowObject, Func<System.Windows.MessageBoxResult> ifTrue, Func<System.Windows.MessageBoxResult> ifFalse)
        {
            return conditionInvoker<System.Windows.MessageBoxResult>(
                delegate()
                {
                    return windowObject == null;
                },
                ifTrue, ifFalse);
        }
        /// <summary>
        /// Runs the same selection through Dispatcher.CurrentDispatcher.Invoke, which is
        /// synchronous, so toReturn already holds the box's result when it is returned;
        /// CurrentDispatcher belongs to the calling thread, so the work stays on that thread.
        /// </summary>
        private static System.Windows.MessageBoxResult ifWindowIsNullDisp(System.Windows.Window windowObject, Func<System.Windows.MessageBoxResult> ifTrue, Func<System.Windows.MessageBoxResult> ifFalse)
        {
            // None is only the starting value; the closure below overwrites it inside Invoke.
            var toReturn = System.Windows.MessageBoxResult.None;
            MethodInvoker myDelegateInvoker = delegate
            {
                toReturn = ifWindowIsNull(windowObject, ifTrue, ifFalse);
            };
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(myDelegateInvoker);
            return toReturn;
        }
    }
}
