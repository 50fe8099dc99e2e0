using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Datastore
{
}
