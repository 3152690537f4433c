/*
 * Shows the main window, checks its menu bar and default selection style, then opens Help > About
 * through its click handler and checks that the box shows the assembly version before OK closes
 * it.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace JalsaNo.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void StartShowsTheMainWindowAndHelpAboutOpensAndCloses()
		{
			using (Form1 form = new Form1())
			{
				form.Show();
				Assert.Equal(new[] { "&File", "&Edit", "&Preview 3D", "&Help" }, form.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
				Assert.Equal("Arbitrary (anaglyph)", Ui.Get<ComboBox>(form, "cbSelectionStyle").Text);
				string shown = null;
				Ui.Answer(() => Ui.Click(form, "menuItem10_Click"), about =>
				{
					Assert.IsType<About>(about);
					shown = string.Join(" ", Ui.All(about).Select(c => c.Text));
					Ui.Press(about, "OK");
				});
				Assert.Contains("JalsaNo " + typeof(Form1).Assembly.GetName().Version, shown);
			}
		}
	}
}
