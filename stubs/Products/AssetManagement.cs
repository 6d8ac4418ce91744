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

	/// <summary>An asset (table Asset).</summary>
	public class Asset : Component, IAsset
	{
		public int AssetKey { get; set; } = 1;
	}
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

	public class FloorDetail : Component, IFloorDetail
	{
		public int FloorDetailKey { get; set; } = 1;
	}

	public class RoomDetail : Component, IRoomDetail
	{
		public int RoomDetailKey { get; set; } = 1;
	}
}
