/*
 * A TextBox that adds untyped Attachment and Data slots and a short Precision value. Whenever the
 * mouse enters the box, it copies the current Text into Buffer, so Buffer keeps the text as it was
 * at the last mouse entry. Callers can compare it with the edited text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.SDK
{
    public class PushbuttonTextBox : TextBox
    {
        public PushbuttonTextBox()
        {
            dataPtr = null;
            bufferPtr = null;
            // Attachment gets no explicit value and so also starts null.
            precisionPtr = 0;
            this.MouseEnter += new EventHandler(this.enter);
            if (this.DesignMode)
                this.BackColor = Color.Aquamarine;
        }

        public object Attachment
        {
            get { return attachmentPtr; }
            set { attachmentPtr = value; }
        }

        public object Data
        {
            get { return dataPtr; }
            set { dataPtr = value; }
        }

        public string Buffer
        {
            get { return bufferPtr; }
            set { bufferPtr = value; }
        }

        public short Precision
        {
            get { return precisionPtr; }
            set { precisionPtr = value; }
        }

        private void enter(object sender, EventArgs e)
        {
            bufferPtr = this.Text;
        }

        private object attachmentPtr;
        private object dataPtr;
        private string bufferPtr;
        private short precisionPtr;
    }
}
