using System;

namespace AlvaFen.Utils {
    public class PluginExceptions {

        /// <summary>
        /// Error code compared against raised errors to detect that a local sync is already
        /// running.
        /// </summary>
        public const int ERR_LOCAL_SYNC_RUNNING = -2147221223;

        public PluginExceptions() {
        }

        public class FolderItemIterationError : Exception { //well it would be awesome if it inherited from some other level - unfortunately it is end level
            public FolderItemIterationError() {
            }
        }

        /// <summary>
        /// Error codes treated as meaning the connection was lost.
        /// </summary>
        public static int[] connection_lost =
        {
            -1525415659,
            -1490812651,
            -1733033707,
            -1802239723,
            -2147221227,
            -1698430699,
        };
    }
}
