// The rows of a stats view by the name the panels use: the same enum as StatsParts
global using StatsType = Allemex.Minifootball.StatsParts;
