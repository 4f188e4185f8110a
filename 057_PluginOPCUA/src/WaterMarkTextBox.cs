/*
 * A TextBox that shows a hint (HelpText) in HelpColor while it is unfocused and empty, and the
 * user's value in InputColor otherwise. The real value lives in InputText. Entering the box puts
 * InputText into Text, and leaving copies Text back and raises TextChangeFinished. Every property
 * setter re-renders through UpdateText.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Plugin_OPCUA
{
    public class WaterMarkTextBox:TextBox
    {
        private String m_helpText = null;
        private Color m_helpColor;
        private String m_inputText = null;
        private Color m_inputColor;

        public bool AllowBlankInput { get; set; }

        public event EventHandler<EventArgs> TextChangeFinished;

        public String HelpText
        {
            get
            {
                return m_helpText;
            }
            set
            {
                m_helpText = value;
                UpdateText(this.Focused);
            }
        }

        public Color HelpColor
        {
            get
            {
                return m_helpColor;
            }
            set
            {
                m_helpColor = value;
                UpdateText(this.Focused);
            }
        }

        public String InputText
        {
            get
            {
                return m_inputText;
            }
            set
            {
                m_inputText = value;
                UpdateText(this.Focused);
            }
        }

        public Color InputColor
        {
            get
            {
                return m_inputColor;
            }
            set
            {
                m_inputColor = value;
                UpdateText(this.Focused);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Colors are reset on creation, so values set through HelpColor or InputColor before
            // this point are replaced.
            m_helpColor = Color.Black;
            m_inputColor = SystemColors.WindowText;
            UpdateText(this.Focused);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Puts the stored input back, so the user never edits the hint as if it were input.
            this.Text = m_inputText;
            UpdateText(true);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Text is copied first because UpdateText may replace it with the hint.
            m_inputText = this.Text;
            UpdateText(false);
            if (TextChangeFinished != null)
            {
                TextChangeFinished(this, new EventArgs());
            }
        }

        /// <summary>
        /// Callers should read InputText, since Text may hold the hint. With AllowBlankInput set,
        /// an unfocused empty box keeps whatever Text it had. Input equal to the hint is also shown
        /// in HelpColor.
        /// </summary>
        private void UpdateText(bool focused)
        {
            if (string.IsNullOrEmpty(HelpText))
            {
                this.ForeColor = InputColor;
            }
            else
            {
                if (!focused && string.IsNullOrEmpty(InputText))
                {
                    if (AllowBlankInput == false)
                    {
                        Text = m_helpText;
                        this.ForeColor = HelpColor;
                    }
                }
                else if (!focused && ((string.IsNullOrEmpty(InputText) && (AllowBlankInput == false)) || InputText == HelpText))
                {
                    Text = m_helpText;
                    this.ForeColor = HelpColor;
                }
                else
                {
                    Text = m_inputText;
                    this.ForeColor = InputColor;
                }
            }
        }
    }
}
