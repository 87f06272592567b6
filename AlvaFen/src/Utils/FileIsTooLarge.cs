using System;

namespace AlvaFen.Utils
{
    /// <summary>
    /// The file is larger than the add-ins may save to the pipeline.
    /// </summary>
    public class FileIsTooLarge : Exception
    {
        public FileIsTooLarge()
        {
        }
    }
}
