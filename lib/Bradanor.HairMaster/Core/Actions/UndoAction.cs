namespace Bradanor.HairMaster.Core.Actions
{
	/// <summary>
	/// A step of the work area's undo history.
	/// </summary>
	public abstract class UndoAction
	{
		protected readonly WorkArea m_workArea;

		protected UndoAction(WorkArea workArea)
		{
			m_workArea = workArea;
		}

		public abstract void Undo();

		public abstract void Redo();
	}
}
