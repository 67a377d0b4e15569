/*
 * A text window label that adds no members and takes all its behavior from UITextWindowOption.
 */
using UI.TextWindowExtention.Option;

namespace UI
{
	public class UITextWindowLabel : UITextWindowOption
	{
	}
}
