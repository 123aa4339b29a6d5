/*
 * Builds a modal prompt in code with a label, a text box and OK/Cancel buttons, then converts the
 * typed text to T through the ref parameter. The string overload just forwards to the generic one.
 */
using System.Globalization;

namespace BrinoNor.Nfe
{
    public static class InputBox
    {
        public static DialogResult Show(string title, string promptText, bool PasswordChar, ref string value)
        {
            return Show<string>(title, promptText, PasswordChar, ref value);
        }

        public static DialogResult Show<T>(string title, string promptText, bool PasswordChar, ref T value)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            textBox.Text = value.ToString();
            if (PasswordChar) textBox.PasswordChar = '*';

            buttonOk.Text = "OK";
            buttonCancel.Text = "Cancelar";

            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            // The prompt's measured height pushes the label and the box down: for a height of 15
            // the label sits at y 20 and the box at y 45.
            SizeF textSize = form.CreateGraphics().MeasureString(promptText, label.Font);
            label.SetBounds(9, 5 + (int)textSize.Height, 372, 20);
            textBox.SetBounds(12, 30 + (int)textSize.Height, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            label.AutoSize = true;
            textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            Tela.EscalarPorDpi(form);
            // After DPI scaling, the width becomes the larger of 300 and the label's right edge
            // plus 10, and the height grows by the prompt height.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height + (int)textSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog();

            // Conversion runs whichever button was pressed, so value is overwritten on Cancel as
            // well; only the returned result tells OK from Cancel.
            Type type = typeof(T);
            try
            {
                // Enums, and generic types whose first argument is an enum, such as a nullable
                // enum, are parsed by name or number against the underlying enum type.
                if (type.IsEnum || (type.IsGenericType && type.GetGenericArguments()[0].IsEnum))
                {
                    value = (T)Enum.Parse(Nullable.GetUnderlyingType(type) ?? type, textBox.Text);
                }
                else
                {
                    value = (T)Convert.ChangeType(textBox.Text, type, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                // Any failed parse, such as "abc" for int, leaves value as default, which is 0 in
                // that case.
                value = default;
            }

            return dialogResult;
        }
    }
}
