// Stand-in for the MasterAudio kit: only its namespace, which StatDataManager imports.
namespace DarkTonic.MasterAudio { }
