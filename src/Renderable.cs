namespace SPStudio
{
	/// <summary>
	/// Summary description for Renderable.
	/// </summary>
	public interface Renderable
	{
		/// <summary>
		/// Issue all the gl calls this object needs to draw itself using OpenGL
		/// </summary>
		/// <param name="State">Parameter to OpenGLDraw as required by reference document</param>
		void OpenGLDraw( bool[] State );
	}
}
