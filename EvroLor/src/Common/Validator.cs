/*
 * Reports a failed GUI validation in a modal message box, then selects or opens the control that
 * caused it. The box blocks, so the focus changes happen only after the user closes it.
 */
using System.Windows;
using System.Security.Cryptography;
using System.Windows.Controls;

using System.Windows.Threading;

namespace Evrolor.Common
{
    public class Validator
    {
        public static void Fehlermeldung(Window window, GuiValidatingResult validierungsresultat)
        {
            string txt = "";
            // The type must match exactly, so a class derived from TextBox is handled like any
            // other control.
            if (validierungsresultat.targetType == typeof(TextBox))
            {
                txt = ((TextBox)validierungsresultat.focusTarget).Text;
            }

            // For a TextBox, its text is appended. For example, message "Ungültig" with text "abc"
            // is shown as "Ungültig ('abc')". Empty text adds nothing.
            MessageBox.Show(validierungsresultat.msg + (txt.Length > 0 ? " ('" + txt + "')" : ""), validierungsresultat.targetName, MessageBoxButton.OK, MessageBoxImage.Hand);

            if (validierungsresultat.focusTarget != null)
            {
                if (validierungsresultat.targetType == typeof(TextBox))
                {
                    ((TextBox)validierungsresultat.focusTarget).SelectionStart = 0;
                    ((TextBox)validierungsresultat.focusTarget).SelectionLength = ((TextBox)validierungsresultat.focusTarget).Text.Length;
                }
                else if (validierungsresultat.targetType == typeof(DatePicker))
                {
                    ((DatePicker)validierungsresultat.focusTarget).IsDropDownOpen = true;
                }

                if (validierungsresultat.targetType == typeof(TextBox))
                {
                    ((TextBox)validierungsresultat.focusTarget).Focus();
                }
            }
        }
    }
}
