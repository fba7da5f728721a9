// Starts the game and runs it from the commands typed on standard input.
new Game().Run(System.Console.In);
