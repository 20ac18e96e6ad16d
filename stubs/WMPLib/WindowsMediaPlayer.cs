// Stand-in for Windows Media Player (WMPLib, a COM player that this machine lacks).
// It keeps the URL it is given and, on play(), writes one line naming it; it plays nothing.
using System;

namespace WMPLib
{
    public interface IWMPControls
    {
        void play();
    }

    public class WindowsMediaPlayer
    {
        private readonly Controls _controls;

        public WindowsMediaPlayer()
        {
            _controls = new Controls(this);
        }

        public string URL { get; set; }

        public IWMPControls controls
        {
            get { return _controls; }
        }

        private sealed class Controls : IWMPControls
        {
            private readonly WindowsMediaPlayer _player;

            public Controls(WindowsMediaPlayer player)
            {
                _player = player;
            }

            public void play()
            {
                Console.WriteLine("WMPLib stand-in: play " + _player.URL);
            }
        }
    }
}
