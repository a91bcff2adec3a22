using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace itext_4._2._0
{
    /// <summary>
    /// A report project read back from an RTF's subject, open for changes and for writing again.
    /// </summary>
    internal class frmRMA : frmCreateProject
    {
        /// <summary>
        /// headers holds each image's position by path; projectsHash the subject's Title, Font and
        /// Logo (base64 image bytes or empty).
        /// </summary>
        public frmRMA(Dictionary<string, RmaImage> images, Dictionary<string, string> headers, Hashtable projectsHash)
        {
            Name = "frmRMA";
            Text = "Report project";
            txtTitle.Text = projectsHash["Title"].ToString();
            cboFont.Text = projectsHash["Font"].ToString();
            string logo = projectsHash["Logo"].ToString();
            if (logo != "")
            {
                // The stream stays open: a GDI+ image reads from it for its whole life.
                picLogo.Image = System.Drawing.Image.FromStream(new MemoryStream(Convert.FromBase64String(logo)));
            }
            foreach (RmaImage rima in images.Values)
            {
                this.images.Add(rima.Path, rima);
                AddRow(rima.Path, rima.Header, Convert.ToInt32(headers[rima.Path]));
            }
            MultiLanguage.getNames(this);
        }
    }
}
