/*
 * Receives what the game server reports outside of a request: the periodic check data, tournament
 * updates, a new server time and connection changes.
 */
using System.Collections.Generic;

public interface IGameServerEventHandler
{
	void OnCheckDataReceived(CheckData checkData);

	void OnM3TournamentDataReceived(List<M3Tournaments.M3TournamentDTO> m3Tournaments);

	void OnGameServerTimerUpdated();

	void ConnectionStatusChanged(bool isConnected);
}
