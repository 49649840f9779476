/*
 * Request and response shapes for the tournament server calls. M3TournamentDTO has a custom
 * serializer, and its fields are read and written under the short aliases given in each attribute.
 * A field can therefore be renamed in code without changing the data, but changing an alias
 * changes the key used.
 */
using System.Collections.Generic;
using GameDevWare.Serialization;

namespace M3Tournaments
{
	public class M3TournamentRD
	{
		/// <summary>
		/// Payload type returned by the tournament.get call.
		/// </summary>
		public List<M3TournamentDTO> m3TournamentsData;
	}

	[TypeSerializer(typeof(ExtendedSaveItemSerializer<M3TournamentDTO>))]
	public class M3TournamentDTO
	{
		[ExtendedDataMember("id", null, DataMemberSerializationOptions.Alias)]
		public string m3TourId;

		[ExtendedDataMember("type", null, DataMemberSerializationOptions.Alias)]
		public M3TournamentType m3TourType;

		[ExtendedDataMember("st", null, DataMemberSerializationOptions.Alias)]
		public M3TournamentStatus status;

		[ExtendedDataMember("n", null, DataMemberSerializationOptions.Alias)]
		public int position;

		[ExtendedDataMember("s", null, DataMemberSerializationOptions.Alias)]
		public int score;

		[ExtendedDataMember("et", null, DataMemberSerializationOptions.Alias)]
		public int endTime;
	}

	public class M3TournamentFinishRD
	{
		public string id;
	}

	public class M3TournamentLeaderboardRD
	{
		/// <summary>
		/// The leaderboard request always sets this to true.
		/// </summary>
		public bool isAllUsers;
	}

	public class M3TournamentLeaderboard
	{
		public string id;

		public M3TournamentType type;

		public int totalCount;

		public List<M3TournamentLeaderboardDTO> list;
	}

	public class M3TournamentLeaderboardDTO
	{
		public int rank;

		public string id;

		public int score;

		public string name;

		public string fb;

		public bool mine;
	}

	public class M3PostScoreDTO
	{
		public string prevScores;

		public int add;
	}

	public class M3PostScoreState
	{
		public bool status;
	}
}
