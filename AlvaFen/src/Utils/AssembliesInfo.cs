/*
 * Collects version details for each file found under two folders supplied by the file helper,
 * first the office integration runtime path and then the add-in loader path. GetUsingAssmList
 * resets the shared counter, which then keeps increasing across both searches, so numbering runs
 * from 1 through both lists.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace AlvaFen.Utils
{
    public class AssembliesInfo
    {
        private int counter;

        private string templateInfo
        {
            get { return "{0}: {1}\t\t{2}\t\t{3}"; }
        }

        public List<string> GetUsingAssmList()
        {
            counter = 0;
            List<string> lstInfo = new List<string>();

            lstInfo.AddRange(GetPOIntegrationAssmList());
            lstInfo.AddRange(GetLoaderIntegrationAssmList());

            return lstInfo;
        }

        private List<string> GetPOIntegrationAssmList()
        {
            return getInfoList(LocalContent.GetFileHelper().GetOfficeIntRuntimePath());
        }

        private List<string> GetLoaderIntegrationAssmList()
        {
            return getInfoList(LocalContent.GetFileHelper().GetAddinLoaderPath());
        }

        private List<string> getInfoList(string path)
        {
            List<string> lstInfo = new List<string>();
            var list = LocalContent.GetFileHelper().DirSearch(path);
            foreach (string fullName in list)
            {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(fullName);
                // When the version resource has no original file name, the file's own name is
                // used.
                string name = string.IsNullOrEmpty(info.OriginalFilename) ? Path.GetFileName(info.FileName) : info.OriginalFilename;
                // Each entry reads as number, colon, name, then version and full path, each
                // separated by two tabs.
                lstInfo.Add(string.Format(templateInfo, ++counter, name, info.FileVersion, fullName));
            }
            return lstInfo;
        }
    }
}
