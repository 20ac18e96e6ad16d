using System;

namespace System
{
    /// <summary>
    /// An <see cref="EventArgs"/> which holds a <see cref="Value"/>
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        private readonly T m_value;

        /// <summary>
        /// Creates a new <see cref="EventArgs{T}"/> with the specified <paramref name="value"/>.
        /// </summary>
        public EventArgs(T value)
        {
            m_value = value;
        }

        /// <summary>
        /// Gets the value contained by this <see cref="EventArgs{T}"/>.
        /// </summary>
        public T Value => m_value;
    }

    /// <summary>
    /// An <see cref="EventArgs"/> which holds a <see cref="Value"/>
    /// </summary>
    public class EventArgs<T, U> : EventArgs<T>
    {
        private readonly U m_value2;

        /// <summary>
        /// Creates a new <see cref="EventArgs{T}"/> with the specified <paramref name="value"/>.
        /// </summary>
        public EventArgs(T value, U value2) : base(value)
        {
            m_value2 = value2;
        }

        /// <summary>
        /// Gets the value contained by this <see cref="EventArgs{T}"/>.
        /// </summary>
        public U Value2 => m_value2;
    }
}
