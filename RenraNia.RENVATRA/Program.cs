// Creating ClRenvatraCdi is the whole run, because its constructor does the program's work.
new RenraNia.RENVATRA.ClRenvatraCdi();
