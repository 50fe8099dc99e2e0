using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel
{
    /// <summary>
    /// How a load of virtual entities from a file ended, with the file's name.
    /// </summary>
    public class VirtualEntityLoadResult
    {
        public VirtualEntityLoadResult(AnsFileReadError ansFileReadError, string ansFileName)
        {
            _ansFileReadError = ansFileReadError;
            _ansFileName = ansFileName;
        }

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
