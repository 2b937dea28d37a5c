/*
 * Holds folder paths for settings screens. FolderModel stores one path for protobuf serialization,
 * and FolderViewModel mirrors it as a notifying property that can be replaced through a directory
 * dialog. FoldersListViewModel wraps each model in a FolderViewModel and appends new folders
 * picked the same way.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Common;
using Newtonsoft.Json;
using ZenreVex.Database;

namespace ZenreVex.Config
{
	[ProtoBuf.ProtoContract]
	[ViewModel( typeof( FolderViewModel ) )]
	public class FolderModel
	{
		/// <summary>
		/// Protobuf member number 1 keys this field in serialized data, so renumbering it would
		/// stop previously saved paths from loading.
		/// </summary>
		[ProtoBuf.ProtoMember( 1 )] public string Path;

		public FolderModel()
		{
		}
	}

	public class
		FoldersListViewModel : ZenreVex.Common.
		ListViewModel<FolderModel, FolderViewModel>
	{
		public FoldersListViewModel( List<FolderModel> model, ZenreVex.Common.UndoRedo.Zenmenia.UndoRedoManager undoRedoManager )
			: base( model, undoRedoManager, x => new FolderViewModel( x ) )
		{
		}

		public override void OnAddNewItemExecute()
		{
			// A null result means no directory was chosen, so the list is left unchanged;
			// ChangeExecute treats null the same way.
			var path = Workflow.Get<IFileDialogs>().ChooseDirectory();
			if( path != null )
				AddItem( new FolderViewModel( new FolderModel { Path = path } ) );
		}
	}

	public class FolderViewModel : ViewModelBase<FolderModel>
	{
		private string path;

		public FolderViewModel( FolderModel model, bool setModel = true, object parent = null )
			: base( model, setModel, parent )
		{
		}

		public override void SetModel( FolderModel model )
		{
			Path = model.Path;
		}

		public override FolderModel GetModel( FolderModel model )
		{
			model.Path = Path;
			return model;
		}

		public string Path
		{
			get { return path; }
			set
			{
				path = value;
				RaisePropertyChanged( "Path" );
			}
		}

		public ICommand ChangeCommand => new RelayCommand( ChangeExecute );

		private void ChangeExecute()
		{
			var newPath = Workflow.Get<IFileDialogs>().ChooseDirectory();
			if( newPath != null )
				Path = newPath;
		}
	}
}
