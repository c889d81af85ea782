using Xunit;

namespace Eden.Tests
{
	public class StartTests
	{
		[Fact]
		public void Start_ShowsLoginDialogAndStatusButton()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				string screen = s.Screen;
				Assert.Contains("text=\"Welcome\"", screen);
				foreach (string field in new[] { "_txtNameValue", "_txtHostValue", "_txtUserValue", "_txtPasswordValue", "_btnPrev", "_btnNext", "_btnOk", "_btnCancel" })
					Assert.NotNull(s.Line(field));
				Assert.NotNull(s.Line("syvelinEdenClientView"));
			}
		}
	}
}
