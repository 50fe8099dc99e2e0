/*
 * Serves the country, state or province, city and studio tree held by ControllerGrpcApi, and loads
 * a new tree from inline JSON or a file. The read call copies the tree level by level into nested
 * messages. The load call returns whether it succeeded along with counts of loaded, invalid and
 * duplicated entries.
 */
using ControllerGrpc.Exceptions;
using ControllerGrpc.Extensions;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Grpc.Core;
using ElleLio.GRPC;
using System.Buffers;
using System.Collections.Immutable;
using System.Linq;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        public override Task<GetTopologyStateCountriesResponse> GetTopologyStateCountries(GetTopologyStateCountriesRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                var countries = ControllerController.ControllerGrpcApi.TopologyStateCountries;

                var response = new GetTopologyStateCountriesResponse();
                foreach (var c in countries)
                {
                    var country = new TopologyStateCountry()
                    {
                        Name = c.Name,
                    };
                    // Each node is added to its parent before its children are filled; this works
                    // because messages are held by reference, so later additions still show in the
                    // response.
                    response.Countries.Add(country);

                    foreach (var s in c.StateProvinces)
                    {
                        var state = new TopologyStateProvince()
                        {
                            Name = s.Name
                        };
                        country.StateProvinces.Add(state);

                        foreach (var p in s.Cities)
                        {
                            var prefectureCity = new TopologyStatePrefectureCity()
                            {
                                Name = p.Name
                            };
                            state.PrefectureCities.Add(prefectureCity);

                            foreach (var city in p.Studios)
                            {
                                // The innermost level holds each city's studios, and each studio
                                // becomes one TopologyStateLocation; its Model is sent as
                                // SystemId.
                                prefectureCity.Locations.Add(new TopologyStateLocation()
                                {
                                    Address = city.Address,
                                    City = city.City,
                                    Client = city.Client,
                                    TimeZoneId = city.TimeZoneId,
                                    Latitude = city.Latitude,
                                    Longitude = city.Longitude,
                                    SystemId = city.Model,
                                    Studio = city.Studio,
                                    SubArea = city.SubArea,
                                    Comment = city.Comment,
                                    Area = city.Area,
                                    ViewX = city.ViewX,
                                    ViewY = city.ViewY,
                                    ViewZoom = city.ViewZoom,
                                    StudioIndex = city.StudioIndex,
                                });
                            }
                        }
                    }
                }

                return Task.FromResult(response);
            });
        }

        public override Task<LoadTopologyStateCountriesResponse> LoadTopologyStateCountries(LoadTopologyStateCountriesRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                string? filePath = null;
                intf_avdecc_imgui.ICityMap cityMap = default!;

                // JsonDef is checked for null first and decoded as UTF-8; FilePath is used only
                // when JsonDef is null.
                if (request.JsonDef is not null)
                {
                    var utf8 = System.Text.Encoding.UTF8;
                    var json = utf8.GetString(request.JsonDef.ToArray());
                    cityMap = intf_avdecc_imgui.CityMap.Create(json);
                }
                else if (request.HasFilePath)
                {
                    filePath = request.FilePath;
                    // The file is read through IntfAvdeccImgui into a city map.
                    cityMap = ControllerController.IntfAvdeccImgui!.LoadCityMapFile(filePath);
                }
                else
                {
                    throw new RpcException(new Status(StatusCode.InvalidArgument, $"Only {nameof(request.FilePath)} and {nameof(request.JsonDef)} are supported"));
                }

                // The success flag, counts and message from the load are copied into the response
                // unchanged.
                var result = ControllerController.ControllerGrpcApi!.LoadTopologyStateCountries(cityMap);

                var response = new LoadTopologyStateCountriesResponse()
                {
                    Succeeded = result.Succeeded,
                    Loaded = result.Loaded,
                    Invalid = result.Invalid,
                    Duplicated = result.Duplicated,
                    Message = result.Message,
                };

                return Task.FromResult(response);
            });
        }
    }
}
