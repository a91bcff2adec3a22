using IRImageView;

namespace itext_4._2._0
{
    /// <summary>
    /// One image of a report: the IR file, opened in a picture box of its own, and the text the
    /// report writes with it.
    /// </summary>
    internal class RmaImage
    {
        private string path;
        private string header;
        private IRPictureBoxLibrary irbox = new IRPictureBoxLibrary();

        public RmaImage(string path, string header)
        {
            this.path = path;
            this.header = header;
            irbox.OpenImage(path);
        }

        public string Path
        {
            get { return path; }
        }

        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        /// <summary>
        /// The picture box holding the file, with the measurement objects saved in it.
        /// </summary>
        public IRPictureBoxLibrary IrBox
        {
            get { return irbox; }
        }
    }
}
