// Stand-in of Welririx AssetManagement (the maker's asset product): the asset components the module uses.
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement
{
	public interface IBaseAsset : IComponent
	{
		int AssetKey { get; set; }
	}

	public interface IAsset : IBaseAsset { }
}

namespace Welririx.AssetManagement.Building
{
	/// <summary>A floor of a building asset.</summary>
	public interface IFloorDetail : IComponent
	{
		int FloorDetailKey { get; set; }
	}

	/// <summary>A room of a building asset.</summary>
	public interface IRoomDetail : IComponent
	{
		int RoomDetailKey { get; set; }
	}
}
