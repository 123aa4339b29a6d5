namespace BrinoNor.Nfe;

/// <summary>
/// Métodos de extensão para simplificar operações comuns de UI no projeto BrinoNor.
/// </summary>
public static class UIExtensions
{
	/// <summary>
	/// Adiciona linhas de texto em um RichTextBox de forma conveniente.
	/// Pula linha automaticamente se o campo já tiver conteúdo.
	/// </summary>
	public static void AppendLine(this RichTextBox source, params string[] values)
	{
		// Each value goes on its own line. Empty strings still add blank lines once the box has
		// text.
		foreach (var value in values)
		{
			// An empty box takes the first value directly, so the text never starts with a
			// newline.
			if (source.Text.Length == 0)
				source.Text = value;
			else
				source.AppendText(Environment.NewLine + value);
		}
	}

	/// <summary>
	/// Adiciona linhas de texto em um TextBox de forma conveniente.
	/// </summary>
	public static void AppendLine(this TextBox source, params string[] values)
	{
		foreach (var value in values)
		{
			// Same rule as the RichTextBox overload: no leading newline when the box is empty.
			if (source.Text.Length == 0)
				source.Text = value;
			else
				source.AppendText(Environment.NewLine + value);
		}
	}

	/// <summary>
	/// Oculta todos os headers de um TabControl.
	/// </summary>
	public static void HideTabHeaders(this TabControl tabControl)
	{
		// Flat buttons plus a fixed 0x1 item size shrink the headers until they are not visible.
		// Pages then change only through SelectedTab in code.
		tabControl.Appearance = TabAppearance.FlatButtons;
		tabControl.ItemSize = new Size(0, 1);
		tabControl.SizeMode = TabSizeMode.Fixed;
		// Throws if the control has no pages, because TabPages[0] must exist.
		tabControl.SelectedTab = tabControl.TabPages[0];
	}
}
