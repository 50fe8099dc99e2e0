using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel
{
    /// <summary>
    /// Fields are never assigned here, so both properties hold defaults unless set elsewhere in the
    /// class.
    /// </summary>
    public class VirtualEntityLoadResult
    {
        readonly AnsFileReadError _ansFileReadError;
        readonly string _ansFileName;
        public string AnsFileName
        {
            get { return _ansFileName; }
        }
        public AnsFileReadError AnsFileReadError
        {
            get { return _ansFileReadError; }
        }
    }
}
