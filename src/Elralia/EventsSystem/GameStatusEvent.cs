/*
 * Event payload reporting game state: the current score, whether the game is over, whether it was
 * won, and a message.
 */
using UnityEngine;

namespace Elralia.EventsSystem
{
    public class GameStatusEvent : GameEvent
    {
        public int currentScore;
        public bool gameOver;
        public bool gameWon;
        public string message;

        public GameStatusEvent(int _score, bool _gameOver, bool _gameWon, string _theMessage)
        {
            currentScore = _score;
            gameOver = _gameOver;
            gameWon = _gameWon;
            message = _theMessage;
        }
    }
}
