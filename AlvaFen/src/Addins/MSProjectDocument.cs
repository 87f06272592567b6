/*
 * Wraps an MS Project project. A copy is made by saving the project in place as an MPP file at its
 * FullName, then copying that file over the target path. Name only holds a value after that step,
 * taken from the project's name with an extension added when it lacks one.
 */
using Microsoft.Office.Interop.MSProject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AlvaFen.Addins
{
    public class MSProjectDocument : OfficeDocument
    {
        private readonly Application _application;
        private readonly Project _project;

        private string name { get; set; }

        public MSProjectDocument(Application application, Project project)
        {
            _application = application;
            _project = project;
        }

        private string _Name
        {
            get
            {
                // Example: a project named Project1 has no extension, so GetFileExtension(false)
                // is appended, while Plan.mpp is returned as is.
                return Path.HasExtension(_project.Name) ? _project.Name : _project.Name + GetFileExtension(false);
            }
        }

        public override string Name
        {
            get { return name; }
        }

        public override string FullName
        {
            get { return _project.FullName; }
        }

        public override string DefaultFileExtension { get { return ".mpp"; } }

        protected override void SaveCopyAs(string Filename)
        {
            if (string.IsNullOrEmpty(Filename))
                throw new Exception("FullName is empty!");

            _project.SaveAs(FullName, PjFileFormat.pjMPP, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // Overwrites any existing file at Filename; the save above must come first so the
            // copied file holds the current contents.
            System.IO.File.Copy(FullName, Filename, true);

            //reset name to the real filename
            this.name = _Name;
        }

        public override List<string> AlowedFileExtensions
        {
            get
            {
                return new List<string>();
            }
        }
    }
}
