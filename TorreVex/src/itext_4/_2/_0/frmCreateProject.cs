/*
 * A form for building a report project. The user picks a title, a font, a logo and IR image files,
 * and the form lists each image in a grid with an editable header and position. Every grid row is
 * keyed by its image path, the same key the images dictionary uses, so adding and removing change
 * both together. Creating the report first stores the title, font, logo and save path in the
 * static Templates. It then gathers the images in position order and passes them to RTFheard to
 * write a PDF or an RTF. frmRMA reuses the protected controls and AddRow to refill the form from a
 * saved project.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace itext_4._2._0
{
    /// <summary>
    /// Creates a report project: a title, a font, a logo and IR images, each with the text written
    /// with it and its position in the report; writes it as PDF (CreatePDF) or RTF (CreateRTF).
    /// </summary>
    internal class frmCreateProject : Form
    {
        /// <summary>
        /// The project's images by path, each opened once.
        /// </summary>
        protected Dictionary<string, RmaImage> images = new Dictionary<string, RmaImage>();
        protected TextBox txtTitle = new TextBox();
        protected ComboBox cboFont = new ComboBox();
        protected PictureBox picLogo = new PictureBox();
        protected DataGridView dgvImages = new DataGridView();
        private Label lblTitle = new Label();
        private Label lblFont = new Label();
        private Label lblLogo = new Label();
        private Button btnLogo = new Button();
        private Button btnAdd = new Button();
        private Button btnRemove = new Button();
        private Button btnCreate = new Button();

        public frmCreateProject()
        {
            Name = "frmCreateProject";
            Text = "Create report project";
            ClientSize = new Size(640, 440);
            StartPosition = FormStartPosition.CenterScreen;
            Place(lblTitle, "lblTitle", "Title:", 12, 15, 80);
            Place(txtTitle, "txtTitle", "", 100, 12, 300);
            Place(lblFont, "lblFont", "Font:", 12, 45, 80);
            Place(cboFont, "cboFont", "", 100, 42, 150);
            Place(lblLogo, "lblLogo", "Logo:", 12, 75, 80);
            Place(picLogo, "picLogo", "", 100, 72, 120);
            Place(btnLogo, "btnLogo", "Choose...", 230, 72, 90);
            Place(dgvImages, "dgvImages", "", 12, 130, 616);
            Place(btnAdd, "btnAdd", "Add images", 12, 400, 110);
            Place(btnRemove, "btnRemove", "Remove", 130, 400, 110);
            Place(btnCreate, "btnCreate", "Create report", 518, 400, 110);
            // The default drop-down style lets the user type a font name not in this list, and
            // that text is what goes into Templates.fontName.
            cboFont.Items.AddRange(new object[] { "Arial", "SimSun", "gulim" });
            cboFont.Text = "Arial";
            picLogo.Height = 45;
            picLogo.SizeMode = PictureBoxSizeMode.Zoom;
            picLogo.BorderStyle = BorderStyle.FixedSingle;
            dgvImages.Height = 260;
            dgvImages.AllowUserToAddRows = false;
            dgvImages.RowHeadersVisible = false;
            dgvImages.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvImages.Columns.Add("colPath", "Image");
            dgvImages.Columns.Add("colHeader", "Header");
            dgvImages.Columns.Add("colPos", "Position");
            // The path column is read-only because btnCreate_Click and btnRemove_Click use its
            // text as the key into images, so an edited path would no longer find its image.
            dgvImages.Columns[0].ReadOnly = true;
            dgvImages.Columns[0].FillWeight = 50;
            dgvImages.Columns[2].FillWeight = 15;
            // The grid parses what is typed as a number and refuses anything else.
            dgvImages.Columns[2].ValueType = typeof(int);
            btnLogo.Click += btnLogo_Click;
            btnAdd.Click += btnAdd_Click;
            btnRemove.Click += btnRemove_Click;
            btnCreate.Click += btnCreate_Click;
            MultiLanguage.getNames(this);
        }

        /// <summary>
        /// Sets only the width and leaves each control's default height; the grid and logo box get
        /// their heights afterwards in the constructor.
        /// </summary>
        private void Place(Control control, string name, string text, int x, int y, int width)
        {
            control.Name = name;
            control.Text = text;
            control.Location = new Point(x, y);
            control.Width = width;
            Controls.Add(control);
        }

        /// <summary>
        /// Lists one image; position is where it goes in the report.
        /// </summary>
        protected void AddRow(string path, string header, int pos)
        {
            // The position is stored as an int, which matches the int ValueType of the Position
            // column, so sorting reads it back without parsing text.
            dgvImages.Rows.Add(path, header, pos);
        }

        private void btnLogo_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "*.png;*.jpg;*.bmp|*.png;*.jpg;*.bmp";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                picLogo.Image = Image.FromFile(dialog.FileName);
            }
        }

        /// <summary>
        /// Adds IR images at the end; an image already in the project is skipped.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "*.irt|*.irt";
            dialog.Multiselect = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                foreach (string path in dialog.FileNames)
                {
                    // The dictionary compares paths exactly, so the same file chosen again, in
                    // this or an earlier dialog, is added only once.
                    if (!images.ContainsKey(path))
                    {
                        images.Add(path, new RmaImage(path, ""));
                        // Rows.Count is read before the row is added, so the new row gets the next
                        // number: with two rows listed, the new row gets 3. After a removal
                        // numbers can repeat: rows 1, 2 and 3, remove the first, then add one, and
                        // it gets 3 again.
                        AddRow(path, "", dgvImages.Rows.Count + 1);
                    }
                }
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvImages.SelectedRows)
            {
                images.Remove(row.Cells[0].Value.ToString());
                dgvImages.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Writes the images in the order of their positions (equal positions keep the list order)
        /// to the file chosen: the first filter entry is PDF, the other RTF.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "*.pdf|*.pdf|*.rtf|*.rtf";
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            // The value 1 marks a project, since 2 is what selects a single-image report.
            Templates.type = 1;
            Templates.ProjectName = txtTitle.Text;
            Templates.fontName = cboFont.Text;
            // Stays null when no logo was chosen.
            Templates.Logo = picLogo.Image;
            Templates.Savepath = dialog.FileName;
            Dictionary<string, RmaImage> dic = new Dictionary<string, RmaImage>();
            // A cleared Position cell holds null, and Convert.ToInt32 turns it into 0, so that row
            // sorts first. OrderBy is stable, so rows with equal positions keep their grid order.
            foreach (DataGridViewRow row in dgvImages.Rows.Cast<DataGridViewRow>().OrderBy(r => Convert.ToInt32(r.Cells[2].Value)))
            {
                RmaImage rima = images[row.Cells[0].Value.ToString()];
                // Copies each header typed in the grid back into its image; an empty cell becomes
                // an empty string.
                rima.Header = Convert.ToString(row.Cells[1].Value);
                dic.Add(rima.Path, rima);
            }
            RTFheard report = new RTFheard();
            // FilterIndex counts from 1, so 1 is the "*.pdf" entry of the filter.
            if (dialog.FilterIndex == 1)
                report.CreatePDF(dic, new Dictionary<string, string>());
            else
                report.CreateRTF(dic, new Dictionary<string, string>());
        }
    }
}
