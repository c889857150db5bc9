// The Unity host's part: loads the game's scene and plays it from commands typed one a line, until the end of input.
var game = Game.Load();
Console.WriteLine(game.Status());
// ReadLine gives null at end of input, which ends the loop.
for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(game.Do(line));
