// Load-complete callback of AssetManager, ImageManager and ResourceManager (the loaded name, or null).
public delegate void loadCompleteDel(string _name);
