/*
 * Planar vector with double coordinates, a float angle and an eight-byte buffer.
 */
using System;

namespace VelmeFen.Vectors
{
    partial class Vector2D
    {
        public double X;
        public double Y;
        public float Angle;
        public byte[] Data;
        public Vector2D()
        {
            QfiN5FT7E4NUcVPTDV.OYUtqNw3mq803Jskbx.m7YRIpdYPgJeX();
            Data = new byte[8];
        }
        /// <summary>
        /// Both arguments are cast to Vector2D, so any other type throws InvalidCastException.
        /// </summary>
        public static Vector2D op_Subtraction(object left, object right)
        {
            Vector2D result = new Vector2D(((Vector2D)left).X - ((Vector2D)right).X, ((Vector2D)left).Y - ((Vector2D)right).Y);
            return result;
        }
        /// <summary>
        /// Returns the sign of the 2D cross product. For left (1,0) and right (0,1) it is 1*1 - 0*0
        /// = 1, and parallel vectors give 0.
        /// </summary>
        public static int op_Multiply(object left, object right)
        {
            return Math.Sign(((Vector2D)left).X * ((Vector2D)right).Y - ((Vector2D)right).X * ((Vector2D)left).Y);
        }
    }
}
