/* Stand-in for the game's native Android plug-in: FApp.Init hands it the data path through
   [DllImport("native")] MonoInterface_Init; the stand-in takes the path and does nothing else. */
void MonoInterface_Init(const char *dataPath)
{
	(void)dataPath;
}
