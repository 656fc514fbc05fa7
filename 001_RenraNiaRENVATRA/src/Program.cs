new RenraNia.RENVATRA.ClRenvatraCdi();
