using UI;

namespace Launch.UpdateForm.Form
{
    /// <summary>
    /// The update screen: the update center opens it while the game checks for updates, and the
    /// login state closes it.
    /// </summary>
    public class UIUpdateForm : UIScene
    {
        public override string PrefabPath => "Default/UI/UIUpdateForm";
    }
}
